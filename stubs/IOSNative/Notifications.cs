// Stand-in for Stan's Assets iOS Native local notifications (IOSNotificationController, ISN_LocalNotification, ISN_Result, IOSNativeUtility): prints what is scheduled, with its delay.
using System;

public class ISN_Result
{
    public bool IsSucceeded { get; private set; }

    public ISN_Result(bool isSucceeded) { IsSucceeded = isSucceeded; }
}

public class ISN_LocalNotification
{
    public DateTime Date { get; private set; }
    public string Message { get; private set; }
    public bool UseSound { get; private set; }
    public string Data { get; private set; }
    public string SoundName { get; private set; }
    public int Badges { get; private set; }

    public ISN_LocalNotification(DateTime time, string message, bool useSound = true)
    {
        Date = time;
        Message = message;
        UseSound = useSound;
    }

    public void SetData(string data) { Data = data; }
    public void SetSoundName(string soundName) { SoundName = soundName; }
    public void SetBadgesNumber(int badges) { Badges = badges; }

    public void Schedule() { IOSNotificationController.Instance.ScheduleNotification(this); }
}

public class IOSNotificationController : ISN_Singleton<IOSNotificationController>
{
    public static event Action<ISN_LocalNotification> OnLocalNotificationReceived;
    public static event Action<ISN_Result> OnNotificationScheduleResult;

    public static IOSNotificationController instance { get { return Instance; } }

    /// <summary>
    /// Always null in this stub; in iOS Native it is the local notification that launched the app,
    /// if any.
    /// </summary>
    public ISN_LocalNotification LaunchNotification { get { return null; } }

    public void RequestNotificationPermissions() { Console.WriteLine("iOS: notification permissions granted"); }

    public void CancelAllLocalNotifications() { Console.WriteLine("iOS: all local notifications cancelled"); }

    public void ScheduleNotification(ISN_LocalNotification notification)
    {
        Console.WriteLine("iOS notification scheduled in " + TimeSpan.FromSeconds(Math.Round((notification.Date - DateTime.Now).TotalSeconds)) + ": " + notification.Message
            + " (data " + notification.Data + ", sound " + (notification.UseSound ? notification.SoundName : "off") + ", badge " + notification.Badges + ")");
        // Nothing reaches iOS: the stub reports success every time and never raises
        // OnLocalNotificationReceived.
        OnNotificationScheduleResult?.Invoke(new ISN_Result(true));
    }
}

public class IOSNativeUtility : ISN_Singleton<IOSNativeUtility>
{
    public static void SetApplicationBagesNumber(int count) { Console.WriteLine("iOS: badge number " + count); }
}
