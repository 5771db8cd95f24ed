// Stand-in for the OneSignal push plugin (global OneSignal): prints what it is asked; IdsAvailable answers at once with local ids.
using System;

public static class OneSignal
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public class UnityBuilder
    {
        internal string appID;

        public void EndInit()
        {
            Console.WriteLine("OneSignal: init " + appID);
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID };
    }

    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        Console.WriteLine("OneSignal: ids available (local)");
        inIdsAvailableDelegate?.Invoke("local-player", "local-push-token");
    }

    public static void ClearOneSignalNotifications()
    {
        Console.WriteLine("OneSignal: clear notifications");
    }
}
