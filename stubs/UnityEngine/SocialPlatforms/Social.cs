// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (local user sign-in, achievements, leaderboards); no platform service is reached.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }

    // Signed in as the user that the setting "Social.localUserName" names; not signed in where it names none.
    internal sealed class LocalUser : ILocalUser
    {
        internal static string Name
        {
            get { string n = Engine.GetSetting("Social.localUserName"); return string.IsNullOrEmpty(n) ? null : n; }
        }

        public bool authenticated { get { return Name != null; } }
        public bool underage { get { return false; } }
        public string userName { get { return Name ?? ""; } }
        public string id { get { return Name == null ? "0" : "local:" + Name; } }

        public void Authenticate(Action<bool> callback)
        {
            bool ok = authenticated;
            Console.WriteLine(ok ? "Social: signed in as " + Name : "Social: sign-in failed (no local user in the settings)");
            if (callback != null) callback(ok);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly SocialPlatforms.ILocalUser user = new SocialPlatforms.LocalUser();

        public static SocialPlatforms.ILocalUser localUser { get { return user; } }

        /// <summary>
        /// Nothing is recorded or sent; the callback only learns whether a local user is signed in,
        /// while Unity passes the progress to the active social platform.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("Social: report progress " + achievementID + " = " + progress);
            if (callback != null) callback(user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("Social: report score " + score + " to " + board);
            if (callback != null) callback(user.authenticated);
        }

        public static void ShowAchievementsUI() { Console.WriteLine("Social: show achievements"); }

        public static void ShowLeaderboardUI() { Console.WriteLine("Social: show leaderboards"); }
    }
}
