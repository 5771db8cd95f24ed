/*
 * Links the character-select view to the Strange mediation lifecycle: registration calls its
 * LoadView, removal calls RemoveView, and pre-registration and the back button do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.impl;

public class UISelectCharacterMediator : BaseMediator
{
	[Inject]
	public UISelectCharacterView view{ get; set; }

	public override void PreRegister()
	{

	}
	
	public override void OnRegister()
	{			
		view.LoadView ();
	}

	public override void OnRemove()
	{
		view.RemoveView();
	}
	public override void onAppBackButton()
	{
		
	}
}
