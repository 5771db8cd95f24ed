using UnityEngine;
using System.Collections;

///<summary>
/// Executor interface
///</summary>
public interface IExecutor
{
	///<summary>
	/// Execute this instance.
	///</summary>
	void Execute(IEnumerator coroutine);
	
	///<summary>
	/// Stop the specified coroutine.
	///</summary>
	void StopExecution(IEnumerator coroutine);

	///<summary>
	/// Stop all coroutine
	///</summary>
	void StopAllExecution();
}
