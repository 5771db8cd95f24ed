using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.mediation.impl
{
	/// <summary>
	/// Base of the game's mediators: onAppBackButton runs when EventGlobal.E_AppBackButton is dispatched while the
	/// mediator is registered. The listener is added once the mediator is injected and removed when it is destroyed
	/// (the binder destroys it right after OnRemove), because the mediators override OnRegister and OnRemove
	/// without calling the base.
	/// </summary>
	public class BaseMediator : EventMediator
	{
		private EmptyCallback backButton;

		public virtual void onAppBackButton()
		{
		}

		[PostConstruct]
		public void ListenAppBackButton()
		{
			backButton = onAppBackButton;
			dispatcher.AddListener(EventGlobal.E_AppBackButton, backButton);
		}

		private void OnDestroy()
		{
			if (backButton != null && dispatcher != null)
				dispatcher.RemoveListener(EventGlobal.E_AppBackButton, backButton);
			backButton = null;
		}
	}
}
