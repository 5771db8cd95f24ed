/*
 * Listener type that IEventObservable registers and notifies through the parameterless OnEvent.
 */
using UnityEngine;

public interface IEventListener
{
	void OnEvent();
}
