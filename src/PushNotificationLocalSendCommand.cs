using strange.extensions.command.impl;

public class PushNotificationLocalSendCommand : BaseCommand
{
    public PushNotificationLocalSendCommand()
    {
        
    }
    public override void Execute()
    {
        Log.Write("PushNotificationLocalSendCommand");

#if (UNITY_IPHONE && !UNITY_EDITOR) || SCIPTABLE_SHARE
        IOSNotificationController.OnNotificationScheduleResult += OnNotificationScheduleResult;
        PushNotificationData pushNotification = eventData.data as PushNotificationData;
        if (pushNotification != null)
        {
            ISN_LocalNotification notification = new ISN_LocalNotification(pushNotification.time, pushNotification.message, pushNotification.useSound);
            notification.SetData(pushNotification.data);
            notification.SetSoundName(pushNotification.setSoundName);
            notification.SetBadgesNumber(1);
            notification.Schedule();
        }
#endif
    }
#if (UNITY_IPHONE && !UNITY_EDITOR) || SCIPTABLE_SHARE
    private void OnNotificationScheduleResult(ISN_Result res) {
        IOSNotificationController.OnNotificationScheduleResult -= OnNotificationScheduleResult;
    }
#endif
}
