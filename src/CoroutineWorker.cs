/*
 * After StopCoroutines sets isStop, nothing clears it, so Update stops every coroutine on this
 * component each frame, including ones started later.
 */
using UnityEngine;

public class CoroutineWorker : MonoBehaviour {
	bool isStop;

	public CoroutineWorker () {}
	~CoroutineWorker(){}

	public void Update()
	{
		if (isStop) 
		{
			StopAllCoroutines ();
		}
	}

	public void StopCoroutines()
	{
		isStop = true;
		StopAllCoroutines ();
	}

}
