/*
 * Opens a Facebook app invite dialog. Its callback is turned into either an invite-success or an
 * invite-cancelled global event, and each outcome is logged.
 */
using System;
using UnityEngine;
using Facebook.Unity;
using strange.extensions.command.impl;

public class FacebookInvateFriends : BaseCommand
{
	public override void Execute()
	{
		Log.Write("FacebookInvateFriends FB.Mobile.AppInvite");
		// HandleResult takes the base IResult, and delegate contravariance lets it bind to
		// FacebookDelegate<IAppInviteResult>.
		FacebookDelegate<IAppInviteResult> itemToCall = HandleResult;
		FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"), null, itemToCall);
	}
	
	/// <summary>
	/// Success needs a non-null result with no error, no cancel flag and a non-empty RawResult. A
	/// null, error, cancelled or empty response all dispatch E_FBInvateCancelled.
	/// </summary>
	protected void HandleResult (IResult result)
	{
		if (result == null)
		{
			dispatcher.Dispatch(EventGlobal.E_FBInvateCancelled);
			Log.Write("FacebookInvateFriends Null Response");
			return;
		}

		// Some platforms return the empty string instead of null.
		if (!String.IsNullOrEmpty (result.Error))
		{
			dispatcher.Dispatch(EventGlobal.E_FBInvateCancelled);
			Log.Write("FacebookInvateFriends Error Response:" + result.Error);
		}
		else if (result.Cancelled)
		{
			dispatcher.Dispatch(EventGlobal.E_FBInvateCancelled);
			Log.Write("FacebookInvateFriends Cancelled Response:" + result.RawResult);
		}
		else if (!String.IsNullOrEmpty (result.RawResult))
		{
			dispatcher.Dispatch(EventGlobal.E_FBInvateSuccess);
			Log.Write("FacebookInvateFriends Success Response:" + result.RawResult);
		}
		else
		{
			dispatcher.Dispatch(EventGlobal.E_FBInvateCancelled);
			Log.Write("FacebookInvateFriends Empty Response");
		}

		Log.Write(result.ToString());
	}
}
