using strange.extensions.command.impl;
using UnityEngine;

public class PushNotificationLocalRegisterCommand : BaseCommand
{
    public PushNotificationLocalRegisterCommand()
    {
    }

    private static bool isPushNotificationLocalRegister = false;

    public override void Execute()
    {
        if (isPushNotificationLocalRegister == true)
            return;
        isPushNotificationLocalRegister = true;
        Log.Write("PushNotificationLocalRegisterCommand");
#if (UNITY_IPHONE && !UNITY_EDITOR) || SCIPTABLE_SHARE
        IOSNotificationController.instance.RequestNotificationPermissions();
        IOSNotificationController.OnLocalNotificationReceived += HandleOnLocalNotificationReceived;

        if (IOSNotificationController.Instance.LaunchNotification != null)
        {
            var notification = IOSNotificationController.Instance.LaunchNotification;
        }
        IOSNotificationController.instance.CancelAllLocalNotifications();
        IOSNativeUtility.SetApplicationBagesNumber(0);
#endif
    }

    static void HandleOnLocalNotificationReceived(ISN_LocalNotification notification) {
        IOSNotificationController.OnLocalNotificationReceived -= HandleOnLocalNotificationReceived;
    }
}
