/*
 * Runs a retained Facebook login: it initialises the SDK if needed, then logs in with read
 * permissions. On success it either pays a one-time login reward or opens an app invite that can
 * pay a one-time invite reward. The PlayerPrefs flags FacebookLogin and FacebookInvite record each
 * payout across restarts. The chain ends in Release, or in Fail when login does not succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using strange.extensions.command.impl;

public class FacebookLogInCommand : BaseCommand
{
	public const string link = "https://game-page.example/";
	public const string imgLink = "https://images.example/invite.jpg";
	
    public override void Execute()
    {
        // Init, login and invite all finish in SDK callbacks, so the command must stay alive until
        // one of them calls Release or Fail.
        Retain();

        Log.Write("FB: Execute");

        if (!FB.IsInitialized)
        {
			Log.Write("FB.Init");
            FB.Init(OnInitComleted);
        }
        else if (!FB.IsLoggedIn)
        {
			Log.Write("FB.Connect");
            Connect();
        }
        else
        {
            Log.Write("FB.IsLoggedIn");
            Release();
        }
    }

    private void OnInitComleted()
    {
		Log.Write("FB: OnInitComleted");
		
        if (!FB.IsLoggedIn)
        {
            Log.Write("FB.Connect");
            Connect();
        }
        else
        {
            Log.Write("FB.IsLoggedIn");
            Release();
        }
    }

    private void Connect()
    {
        FB.LogInWithReadPermissions(new List<string>() {"public_profile", "email", "user_friends"}, OnLogInCallback);
    }

    private void OnLogInCallback(ILoginResult result)
    {
        Log.Write("FB: OnLogInCallback IsLoggedIn " + FB.IsLoggedIn);

        if (FB.IsLoggedIn)
        {
			Log.Write("User logged in. Adding 100 ecoins to him!");
			
			// The reward and save happen only while the flag is 0. Later successful logins skip
			// the reward and open the invite dialog instead.
			if (PlayerPrefs.GetInt("FacebookLogin",0) == 0)
			{
				Log.Write("It's first login. Add ecoins");
				SaveLoadDelete._user.money += BalanceManager.Instance.GetI("FB.Login.Reward", 100);
				dispatcher.Dispatch(EventGlobal.E_SaveProgress);
				PlayerPrefs.SetInt("FacebookLogin",1);
				PlayerPrefs.Save();
				
				Release();
			} else
			{
				InviteFriends();
			}
		}
        else
        {
            Log.Write("FB: OnLogInCallback Fail " + FB.IsLoggedIn);
            Fail();
        }
    }
	
	private void InviteFriends()
	{
		Log.Write("Invite friend requesting");
		FB.Mobile.AppInvite(new Uri(link), new Uri(imgLink), InviteResult);
	}
	
	private void InviteResult(IAppInviteResult result)
	{
		if (result != null)
		{
			Log.Write("Friends request result gained");
			var json = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string,object>;
			// A reward needs a "to" list with at least one recipient. Unparsable JSON, a missing
			// key or an empty list grants nothing.
			var friends = (json != null && json.ContainsKey("to")) ? json["to"] as IEnumerable<object> : null;
			if (friends != null && friends.Count() > 0)
			{
				if (PlayerPrefs.GetInt("FacebookInvite",0) == 0)
				{
					Log.Write("Invites count:" + friends.Count());
					SaveLoadDelete._user.money += BalanceManager.Instance.GetI("FB.Login.Reward", 100);
					dispatcher.Dispatch(EventGlobal.E_SaveProgress);
					PlayerPrefs.SetInt("FacebookInvite",1);
					PlayerPrefs.Save();
				}
			}
		}
		// Every invite callback reaches this line, including a null result, so any dialog outcome
		// ends the command.
		Release();
	}
}
