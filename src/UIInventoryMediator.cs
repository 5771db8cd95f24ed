using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;

using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// Mediator for the inventory screen
/// </summary>
public class UIInventoryMediator : BaseMediator
{
	#region Properties
	/// <summary>
	/// The view instance currently being managed by this Mediator
	/// </summary>
	[Inject]
    public UIInventoryView view { get; set; }
	#endregion
	#region Public
	#region Unity Lifecycle
	public override void PreRegister()
	{
	}
	#endregion
	#region IMediator
	/// <summary>
	/// Called when this Mediator is registered with StrangeIoC.    Generally,
	/// it’s a good idea to add additional listeners at this time.
	/// </summary>
	public override void OnRegister()
	{
		// Load the view before listening, so search results arrive at a view that is already set
		// up.
		view.LoadView();
        dispatcher.AddListener(EventGlobal.E_SearchPlayersResult, view.SearchPlayersResult);
	}

	/// <summary>
	/// Called when this Mediator is removed from StrangeIoC’s cache.   Try to use
	/// this method to weed out extra listeners to avoid bloat.  Chances are,
	/// if you’re creating listeners in OnRegister(), you’ll want to remove them
	/// in OnRemove()
	/// </summary>
	public override void OnRemove()
	{
        // Removes the listener added in OnRegister so the dispatcher does not keep calling a
        // destroyed view.
        dispatcher.RemoveListener(EventGlobal.E_SearchPlayersResult, view.SearchPlayersResult);
		if (view != null)
		{
			view.RemoveView();
		}
		else
		{
			//This happens in the editor if we haven’t got the view wired up to the Mediator.
			Log.Warning("Attention! There is now view for this mediator. Check it out!");
		}
	}

	public override void onAppBackButton()
	{
		
	}
	#endregion
	#endregion
}
