/*
 * Base class for the other commands, built on StrangeIoC's Command: each subclass gets the listed
 * services injected before Execute runs. Retain and Release only forward to Command, so subclasses
 * can override them.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.sequencer.api;
using strange.extensions.sequencer.impl;
using strange.extensions.command.api;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.implicitBind.api;
using strange.extensions.implicitBind.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine.UI;

public class BaseCommand : Command
{
	[Inject] public IMediationBinder mediationBinder {get;  private set;}
	[Inject] public NetworkingDataCacheModel networkCache{get;private set;}
	[Inject] public LocalizationManager texts{ get; private set; }
	[Inject] public AchiveManager achiveManager { get; set;}
	[Inject(ContextKeys.CONTEXT_DISPATCHER)] public IEventDispatcher dispatcher { get; set;}
	/// <summary>
	/// The IEvent that triggered this command, injected when the command is bound to a dispatcher
	/// event.
	/// </summary>
	[Inject] public IEvent eventData { get;  set;}

	/// <summary>
	/// Retain keeps the command alive after Execute returns, until Release is called.
	/// </summary>
	public override void Retain ()
	{
		base.Retain ();
	}

	public override void Release ()
	{
		base.Release ();

	}

}
