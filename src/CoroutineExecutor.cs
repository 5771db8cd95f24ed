using UnityEngine;
using System.Collections;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own. Every instance (the one the context injects as
/// IExecutor and the static instance) uses one CoroutineWorker on an object named "CoroutineWorker" that survives
/// scene loads; when that object is gone (intro.RestartGame destroys it) the next call makes a new one.
/// </summary>
public class CoroutineExecutor : IExecutor
{
	private static CoroutineExecutor _instance;
	private static CoroutineWorker worker;

	public static CoroutineExecutor instance
	{
		get
		{
			if (_instance == null)
				_instance = new CoroutineExecutor();
			return _instance;
		}
	}

	public CoroutineExecutor()
	{
		if (_instance == null)
			_instance = this;
	}

	private static CoroutineWorker Worker
	{
		get
		{
			if (worker == null)
			{
				GameObject go = new GameObject("CoroutineWorker");
				Object.DontDestroyOnLoad(go);
				worker = go.AddComponent<CoroutineWorker>();
			}
			return worker;
		}
	}

	public void Execute(IEnumerator coroutine)
	{
		Worker.StartCoroutine(coroutine);
	}

	public void StopExecution(IEnumerator coroutine)
	{
		Worker.StopCoroutine(coroutine);
	}

	public void StopAllExecution()
	{
		Worker.StopAllCoroutines();
	}
}
