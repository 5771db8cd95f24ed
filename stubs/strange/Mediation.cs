// Stand-in for StrangeIoC's mediation (View, Mediator, EventMediator and the mediation binder); the library is not available here.
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;

namespace strange.extensions.mediation.api
{
	public enum MediationEvent { AWAKE, DESTROYED }

	public interface IMediationBinding
	{
		IMediationBinding ToMediator<T>();
	}

	public interface IMediationBinder
	{
		IMediationBinding BindView<T>();
		void Trigger(MediationEvent evt, View view);
	}
}

namespace strange.extensions.mediation.impl
{
	// Registers with the first context once, in its Awake, or in its Start when a subclass's own Awake hides this one
	// (or earlier, through a command's Trigger(MediationEvent.AWAKE, view)). Views that wake before the context has
	// started wait until it has. On destruction its mediators get OnRemove.
	public class View : MonoBehaviour
	{
		internal bool registered;
		internal MediationBinder binder;
		internal readonly List<Mediator> mediators = new List<Mediator>();

		// Awake registers only a view that sits under a ContextView; any other view registers in Start (after the
		// code that instantiated it has set its fields), unless a command's Trigger registered it first.
		protected virtual void Awake()
		{
			if (!registered && GetComponentInParent<ContextView>() != null && GetComponent<ContextView>() == null)
				Context.RegisterView(this);
		}

		protected virtual void Start()
		{
			if (!registered)
				Context.RegisterView(this);
		}

		protected virtual void OnDestroy()
		{
			if (binder != null)
				binder.Trigger(MediationEvent.DESTROYED, this);
			else
				Context.ForgetView(this);
		}
	}

	public class Mediator : MonoBehaviour
	{
		public virtual void PreRegister() { }
		public virtual void OnRegister() { }
		public virtual void OnRemove() { }
	}

	public class EventMediator : Mediator
	{
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher dispatcher { get; set; }
	}

	// A registered view is injected; each mediator bound to its exact type is added to its object, injected (its
	// [Inject] members of the view's type get the view), then PreRegister and OnRegister run. When the view is
	// destroyed, OnRemove runs and the mediator component is destroyed.
	public class MediationBinder : IMediationBinder
	{
		sealed class Binding : IMediationBinding
		{
			internal readonly List<Type> mediators = new List<Type>();
			public IMediationBinding ToMediator<T>() { mediators.Add(typeof(T)); return this; }
		}

		readonly Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();
		readonly InjectionBinder injector;

		internal MediationBinder(InjectionBinder injector) { this.injector = injector; }

		public IMediationBinding BindView<T>()
		{
			var b = new Binding();
			bindings[typeof(T)] = b;
			return b;
		}

		public void Trigger(MediationEvent evt, View view)
		{
			if (view == null)
				return;
			if (evt == MediationEvent.AWAKE)
				Register(view);
			else
				Unregister(view);
		}

		void Register(View view)
		{
			if (view.registered)
				return;
			view.registered = true;
			view.binder = this;
			Context.ForgetView(view);
			injector.Inject(view, null);
			if (!bindings.TryGetValue(view.GetType(), out var b))
				return;
			foreach (Type type in b.mediators)
			{
				var m = (Mediator)view.gameObject.AddComponent(type);
				view.mediators.Add(m);
				injector.Inject(m, t => typeof(View).IsAssignableFrom(t) && t.IsInstanceOfType(view) ? view : null);
				m.PreRegister();
				m.OnRegister();
			}
		}

		void Unregister(View view)
		{
			if (view.binder != this)
				return;
			view.binder = null;
			var list = view.mediators.ToArray();
			view.mediators.Clear();
			foreach (Mediator m in list)
			{
				if (m == null)
					continue;
				m.OnRemove();
				UnityEngine.Object.Destroy(m);
			}
		}
	}
}
