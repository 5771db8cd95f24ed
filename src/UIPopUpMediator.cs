using UnityEngine;
using strange.extensions.mediation.impl;


/// <summary>
/// Mediator for the pop-up view.
/// </summary>
public class UIPopUpMediator : BaseMediator
{
	/// <summary>
	/// Gets or sets the view.
	/// </summary>
	/// <value>The view.</value>
	[Inject]
	public UIPopUpView view { get; set; }
	/// <summary>
	/// Raises the register event.
	/// </summary>
	public override void PreRegister()
	{
		Log.Write ("PopUpMediator PreRegister");

	}
	/// <summary>
	/// Raises the register event.
	/// </summary>
	public override void OnRegister()
	{
		Log.Write ("PopUpMediator OnRegister");
		// The view builds its content when the mediator registers.
		view.LoadView ();
	}
	/// <summary>
	/// Raises the remove event.
	/// </summary>
	public override void OnRemove()
	{
		Log.Write ("PopUpMediator OnRemove");
		// Paired with LoadView so the view's teardown runs when the mediator is removed.
		view.RemoveView ();
	}
    /// <summary>
    /// Handles the app back button.
    /// </summary>
    public override void onAppBackButton() {
        // The device back button is passed on to the view.
        view.onAppBackButton();
    }
}
