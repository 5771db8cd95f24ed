// Stand-in for the Facebook SDK's Facebook.Unity (FB, results, delegates): every call answers its callback at once; login succeeds as the local user, invites and shares are reported as sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IAppInviteResult : IResult { }

    internal sealed class LocalResult : ILoginResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public override string ToString() { return "Result: " + RawResult; }
    }

    public static class FB
    {
        static string User { get { return Engine.GetSetting("Social.localUserName") is string n && n.Length > 0 ? n : "local"; } }
        static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Console.WriteLine("FB: init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Login always succeeds at once with no dialog; in the SDK the player can cancel or
            // the result can carry an error.
            IsLoggedIn = true;
            Console.WriteLine("FB: logged in as " + User + " (" + string.Join(", ", permissions ?? new string[0]) + ")");
            callback?.Invoke(new LocalResult { RawResult = "{\"user_id\":" + Quote(User) + ",\"access_token\":\"local\"}" });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Console.WriteLine("FB: logged out");
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IResult> callback = null)
        {
            // Nothing is posted, and success is reported at once, where the SDK shows a dialog the
            // player may cancel.
            Console.WriteLine("FB: shared link " + contentURL + " '" + contentTitle + "' '" + contentDescription + "' " + photoURL);
            callback?.Invoke(new LocalResult { RawResult = "{\"postId\":\"local_post\"}" });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Console.WriteLine("FB: app invite sent " + appLinkUrl + " " + previewImageUrl);
                callback?.Invoke(new LocalResult { RawResult = "{\"didComplete\":true,\"to\":[\"local_friend\"]}" });
            }
        }
    }
}
