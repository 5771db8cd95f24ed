/*
 * Turns a list of named enemies hostile when a watched event fires. Start subscribes to an
 * IEventObservable, and OnEvent hands delayedAggr to the shared CoroutineExecutor. The coroutine
 * waits until every listed name resolves to a scene object, then switches each enemy to attack the
 * current player and enables its turret components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogAggrEnemy : MonoBehaviour, IEventListener
{
    public List<string> Enemies;
    public GameObject Observable;

    /// <summary>
    /// Subscribes to the observable on Observable when it has one, otherwise to the one on this
    /// GameObject; one of the two must carry an IEventObservable.
    /// </summary>
    private void Start()
    {
        if (Observable != null)
        {
            IEventObservable observable = Observable.GetComponent(typeof(IEventObservable)) as IEventObservable;
            if (observable != null)
            {
                observable.AddObserver(this);
                return;
            }
        }
        (GetComponent(typeof(IEventObservable)) as IEventObservable).AddObserver(this);
    }

    public void OnEvent()
    {
		CoroutineExecutor.instance.Execute(this.delayedAggr());
	}

	/// <summary>
	/// Polls every 0.1 s until all names are found, restarting the scan on the first missing one;
	/// an empty Enemies list ends after the first wait.
	/// </summary>
	private IEnumerator delayedAggr()
	{
		var nullFound = true;
		while (nullFound) {
			yield return new WaitForSeconds( 0.1f);
			nullFound=false;
			foreach (var enemyName in Enemies) {
				if (GameObject.Find (enemyName)==null) {
						nullFound = true;
						break;
				}
			}
		}
		foreach (var enemyName in Enemies) {
			// Turrets flagged disabledWasCalled are skipped entirely, so they get neither a target
			// nor Enable.
			if (GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret>() != null
			    && GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret>().disabledWasCalled
			   )
				continue;
			if (GameObject.Find (enemyName).GetComponent<AIPlayer> () != null) {
					GameObject.Find (enemyName).GetComponent<AIPlayer>().currState = AIPlayer.States.AttackingEnemy;
					GameObject.Find (enemyName).GetComponent<AIPlayer>().AddTarget(TurnManager.instance.GetCurrPlayer());
			}
			if (GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret>() != null)
			            GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret>().Enable ();
			if (GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret_big>() != null)
				GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret_big>().Enable ();
			if (GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret_flying>() != null)
				GameObject.Find (enemyName).GetComponent<AIPlayer_Enemy_turret_flying>().Enable ();

		}
	}
}
