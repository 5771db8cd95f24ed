/*
 * A static MainContextInput is built and started in Awake, and Unity's frame and application
 * callbacks are passed on to it while it exists. The static methods let code outside the context
 * dispatch events and add or remove listeners on its dispatcher. Every forwarding call and every
 * static helper does nothing before Awake has run or after ClearInstance has dropped the instance.
 */
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// The context's root on the scene's "Root" object: creates and starts MainContextInput, forwards the
/// frame and application messages to it, and lets code outside the context reach its dispatcher.
/// </summary>
public class MainContextView : ContextView
{
	/// <summary>
	/// Static, so only the most recently woken view's context is reachable; a second Awake replaces
	/// it.
	/// </summary>
	private static MainContextInput instance;

	public static object strangeDispatcher
	{
		get { return instance == null ? null : instance.dispatcher; }
	}

	void Awake()
	{
		// The context is stored both here and in the ContextView base's context field before Start
		// runs it.
		instance = new MainContextInput(this);
		context = instance;
		instance.Start();
	}

	void Update()
	{
		if (instance != null) instance.Update();
	}

	void FixedUpdate()
	{
		if (instance != null) instance.FixedUpdate();
	}

	void LateUpdate()
	{
		if (instance != null) instance.LateUpdate();
	}

	void OnApplicationPause(bool pause)
	{
		if (instance != null) instance.OnApplicationPause(pause);
	}

	void OnApplicationFocus(bool focus)
	{
		if (instance != null) instance.OnApplicationFocus(focus);
	}

	/// <summary>
	/// OnRemove runs before the reference is dropped; after that every forwarding call and static
	/// helper does nothing.
	/// </summary>
	public static void ClearInstance()
	{
		if (instance != null) instance.OnRemove();
		instance = null;
	}

	public static void DispatchStrangeEvent(object evt)
	{
		if (instance != null) instance.dispatcher.Dispatch(evt);
	}

	public static void DispatchStrangeEvent(object evt, object data)
	{
		if (instance != null) instance.dispatcher.Dispatch(evt, data);
	}

	public static void AddListenerStrangeEvent(object evt, EventCallback callback)
	{
		if (instance != null) instance.dispatcher.AddListener(evt, callback);
	}

	public static void AddListenerStrangeEvent(object evt, EmptyCallback callback)
	{
		if (instance != null) instance.dispatcher.AddListener(evt, callback);
	}

	public static void RemoveListenerStrangeEvent(object evt, EventCallback callback)
	{
		if (instance != null) instance.dispatcher.RemoveListener(evt, callback);
	}

	public static void RemoveListenerStrangeEvent(object evt, EmptyCallback callback)
	{
		if (instance != null) instance.dispatcher.RemoveListener(evt, callback);
	}
}
