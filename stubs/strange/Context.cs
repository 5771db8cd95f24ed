// Stand-in for StrangeIoC's contexts (Context, CrossContext, MVCSContext, ContextView and the context keys and events); the library is not available here.
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.api
{
	public interface IContext
	{
		IContext Start();
		void OnRemove();
	}

	public enum ContextEvent { START }

	public enum ContextKeys { CONTEXT_DISPATCHER }

	[Flags]
	public enum ContextStartupFlags { AUTOMATIC = 0, MANUAL_MAPPING = 1 }
}

namespace strange.extensions.context.impl
{
	// Start() runs addCoreComponents, mapBindings, postBindings and Launch, once. With MANUAL_MAPPING nothing runs
	// until Start() is called; otherwise the constructor calls it. The first context made (while its view lives, and
	// until OnRemove) is the one views register with.
	public class Context : IContext
	{
		static Context first;
		static readonly List<View> waiting = new List<View>();

		internal readonly object contextView;
		bool started;

		public Context(object view, ContextStartupFlags flags)
		{
			contextView = view;
			if (firstContext == null)
				first = this;
			if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0)
				Start();
		}

		public static Context firstContext
		{
			get
			{
				if (first != null && first.contextView is UnityEngine.Object o && o == null)
					first = null;
				return first;
			}
		}

		public virtual IContext Start()
		{
			if (started)
				return this;
			started = true;
			addCoreComponents();
			mapBindings();
			postBindings();
			Launch();
			return this;
		}

		protected virtual void addCoreComponents() { }
		protected virtual void mapBindings() { }
		protected virtual void postBindings() { }
		public virtual void Launch() { }

		public virtual void OnRemove()
		{
			if (first == this)
				first = null;
		}

		internal virtual IMediationBinder ReadyMediation => null;

		internal static void RegisterView(View view)
		{
			IMediationBinder m = firstContext?.ReadyMediation;
			if (m != null)
				m.Trigger(MediationEvent.AWAKE, view);
			else if (!waiting.Contains(view))
				waiting.Add(view);
		}

		internal static void ForgetView(View view) { waiting.Remove(view); }

		// Registers the views that woke before this context was ready (those still alive).
		protected void RegisterWaitingViews()
		{
			if (firstContext != this)
				return;
			foreach (View v in waiting.ToArray())
				if (v != null)
					ReadyMediation?.Trigger(MediationEvent.AWAKE, v);
			waiting.RemoveAll(v => v == null);
		}
	}

	public class CrossContext : Context
	{
		public CrossContext(object view, ContextStartupFlags flags) : base(view, flags) { }

		public IInjectionBinder injectionBinder { get; protected set; }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			injectionBinder = new InjectionBinder();
		}
	}

	// The context dispatcher (injected under ContextKeys.CONTEXT_DISPATCHER) drives the command binder; the
	// mediation binder is injected as IMediationBinder. Launch dispatches ContextEvent.START.
	public class MVCSContext : CrossContext
	{
		bool ready;

		public MVCSContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) { }

		public ICommandBinder commandBinder { get; protected set; }
		public IMediationBinder mediationBinder { get; protected set; }
		public IEventDispatcher dispatcher { get; protected set; }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			var injector = (InjectionBinder)injectionBinder;
			var events = new EventDispatcher();
			var commands = new CommandBinder(injector);
			events.trigger = commands.ReactTo;
			dispatcher = events;
			commandBinder = commands;
			mediationBinder = new MediationBinder(injector);
			injectionBinder.Bind<IEventDispatcher>().ToValue(dispatcher).ToName(ContextKeys.CONTEXT_DISPATCHER);
			injectionBinder.Bind<IMediationBinder>().ToValue(mediationBinder);
		}

		protected override void postBindings()
		{
			base.postBindings();
			ready = true;
			RegisterWaitingViews();
		}

		public override void Launch()
		{
			base.Launch();
			dispatcher.Dispatch(ContextEvent.START);
		}

		internal override IMediationBinder ReadyMediation => ready ? mediationBinder : null;
	}

	public class ContextView : MonoBehaviour
	{
		public IContext context { get; set; }

		protected virtual void OnDestroy()
		{
			if (context != null)
				context.OnRemove();
		}
	}
}
