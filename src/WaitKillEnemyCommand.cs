/*
 * Collects the non-null players from EnemyListView. If there are any, it keeps the command
 * retained while a coroutine checks them every 0.1 s until their HP drops to zero or below. It
 * then waits one more frame, calls Fail if GameManager reports wined, and releases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.injector;

public class WaitKillEnemyCommand : BaseCommand 
{
	[Inject]
	public IExecutor coroutineExecutor{ get; private set;}
	
	/// <summary>
	/// Filled once in Execute, and Wait removes players from it as their HP drops to zero or below.
	/// </summary>
	List<Player> enemyList = new List<Player>();
	
	public override void Execute()
	{
		Player[] enemyArray = null;
		if(EnemyListView.instance != null)
			enemyArray = EnemyListView.instance.GetPlayers();
		else
			enemyArray = new Player[0];
		
		for(int i = 0; i < enemyArray.Length; i++)
		{
			if(enemyArray[i] != null)
				enemyList.Add(enemyArray[i]);
		}
		
		// With no enemies the command is never retained and completes at once.
		if(enemyList.Count > 0)
		{
			Retain();
			this.coroutineExecutor.Execute(Wait());
		}		
	}
	
	
	IEnumerator Wait()
	{
		while(enemyList.Count > 0)
		{
			for(int i = 0; i < enemyList.Count; i++)
			{
				if(enemyList[i].resultParams.HP <= 0)
				{
					enemyList.Remove(enemyList[i]);
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		}

        yield return new WaitForEndOfFrame();

        // Checked only after every tracked enemy is gone and one more frame has ended.
        if (GameManager.instance != null && GameManager.instance.wined)
			Fail ();
		Release ();
	}
}
