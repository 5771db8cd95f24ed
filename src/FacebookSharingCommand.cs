/*
 * Shares a fixed link through FB.ShareLink and maps the callback onto a sharing-success or
 * sharing-cancelled global event.
 */
using System;
using UnityEngine;
using Facebook.Unity;
using strange.extensions.command.impl;

public class FacebookSharingCommand : BaseCommand
{
	public override void Execute()
	{
		FB.ShareLink(new Uri("https://google.com"), "Test Link", "Text Link", new Uri("http://i.imgur.com/j4M7vCO.jpg"), HandleResult);
	}
	
	/// <summary>
	/// Success needs a non-null result with no error, no cancel flag and a non-empty RawResult.
	/// Every other case, including an empty response, dispatches E_FBSharingCancelled.
	/// </summary>
	protected void HandleResult (IResult result)
	{
		if (result == null)
		{
			dispatcher.Dispatch(EventGlobal.E_FBSharingCancelled);
			Log.Write("Null Response\n");
			return;
		}

		// Some platforms return the empty string instead of null.
		if (!String.IsNullOrEmpty (result.Error))
		{
			dispatcher.Dispatch(EventGlobal.E_FBSharingCancelled);
			Log.Write("Error Response:\n" + result.Error);
		}
		else if (result.Cancelled)
		{
			dispatcher.Dispatch(EventGlobal.E_FBSharingCancelled);
			Log.Write("Cancelled Response:\n" + result.RawResult);
		}
		else if (!String.IsNullOrEmpty (result.RawResult))
		{
			dispatcher.Dispatch(EventGlobal.E_FBSharingSuccess);
			Log.Write("Success Response:" + result.RawResult);
		}
		else
		{
			dispatcher.Dispatch(EventGlobal.E_FBSharingCancelled);
			Log.Write("Empty Response");
		}

		Log.Write(result.ToString());
	}
}
