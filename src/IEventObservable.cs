using UnityEngine;

/// <summary>
/// Event observable
/// </summary>
public interface IEventObservable
{
	///<summary>
	/// Add observer
	///</summary>
	void AddObserver(IEventListener listener);

	///<summary>
	/// Remove observer
	///</summary>
	void RemoveObserver(IEventListener listener);

	///<summary>
	/// Notify all observers
	///</summary>
	void NotifyObservers();
}
