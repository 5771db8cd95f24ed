/*
 * Ends the Facebook SDK session when one is active; otherwise only the log line is written.
 */
using Facebook.Unity;
using strange.extensions.command.impl;

public class FacebookLogOutCommand : BaseCommand
{
	public override void Execute()
	{
		Log.Write("FB: FacebookLogOutCommand");
		if (FB.IsLoggedIn)
			FB.LogOut();
	}
}
