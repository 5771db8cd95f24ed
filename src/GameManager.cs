/*
 * Tracks the end state of a match and announces it through MainContextView events. The static
 * instance field holds one instance. Win, Lose and CheckForDaily1Reward set wined or loose,
 * disable the menu button and dispatch the victory or defeat event, and the two flags stop a
 * second outcome from being shown. In networked play, Update tells ControlBlocker whose turn it
 * is, and StartGameUpdatePvp polls the game state and declares a win after ten seconds with at
 * most one player left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour 
{
	public static bool pause = false;

	[HideInInspector]
	public System.Collections.IEnumerator startGameUpdatePvpCor;

	// Singleton
	public static GameManager instance = null;

	private float winTimer = 0;

	private static bool _blockControl = false;
	
	public static bool blockControl
	{
		get
		{
			return _blockControl;
		}
		set
		{
			_blockControl = value;
		}
	}

	private int killedEnemys = 0;

	public bool EnableTutorial = false;

	public bool wined = false;
	public bool loose = false;

	public float TimeFromTapandPlayEvent = 0;
	
	void Awake()
	{
		// Control starts blocked, and nothing in this class clears it again.
		blockControl = true;

		wined = false;
		loose = false;

		if (instance == null)
		{
			// Keep a reference to this object, which will be the singleton
			instance = this;
		}
		else
		{
			// If there's already a GameManager in the scene, destroy this one and quit
			Destroy(this);
			return;
		}
	}

	void Start()
	{
		killedEnemys = 0;
	}

	//	Called to destroy the game when the player dies
	public void Death(IngameObject player)
	{
		// Only the main player's death loses the match; other objects dying are ignored.
		if(TurnManager.instance.GetMainPlayer() == player.gameObject)
		{
			Lose();
		}
	}

	void Update()
	{
		if(NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking && TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetMainPlayer() != null)
		{
			// Marks it as the enemy's turn whenever the current player isn't the local main
			// player.
			if(TurnManager.instance.GetCurrPlayer().gameObject != TurnManager.instance.GetMainPlayer().gameObject)
			{
				ControlBlocker.instance.pvpEnemyTurn = true;
			}
			else
			{
				ControlBlocker.instance.pvpEnemyTurn = false;
			}
		}
	}

	public void Win()
	{
			if(!wined && !loose)
			{
				wined = true;
				if(MenuView.instance != null && MenuView.instance.gameObject.GetComponent<Button>() != null)
				{
					MenuView.instance.gameObject.GetComponent<Button>().enabled = false;
				}
				MainContextView.DispatchStrangeEvent(EventGlobal.E_UIVictoryShow);
			}
	}

	public bool CheckForDaily1Reward()
	{
		EnemyGenerator eg = GameObject.FindObjectOfType<EnemyGenerator>();
		if(eg != null)
		{
			// On the Daily_1 level, passing at least one wave counts as a win.
			if(!loose && !wined && Application.loadedLevelName == "Daily_1" && eg.GetPassedWavesCount() > 0)
			{
				wined = true;
				if(MenuView.instance != null && MenuView.instance.gameObject.GetComponent<Button>() != null)
				{
					MenuView.instance.gameObject.GetComponent<Button>().enabled = false;
				}
				MainContextView.DispatchStrangeEvent(EventGlobal.E_UIVictoryShow);
				Time.timeScale = 1;
				return true;
			}
		}
		return false;
	}

	public void Lose()
	{
		Log.Warning("Lose condition called!");

		EnemyGenerator eg = GameObject.FindObjectOfType<EnemyGenerator>();
		if(eg != null)
		{
			if(!loose && !wined)
			{
				// The same Daily_1 rule applies here, so a defeat after at least one passed wave
				// is shown as a victory instead.
				if(Application.loadedLevelName == "Daily_1" && eg.GetPassedWavesCount() > 0)
				{
					wined = true;
					if(MenuView.instance != null && MenuView.instance.gameObject.GetComponent<Button>() != null)
					{
						MenuView.instance.gameObject.GetComponent<Button>().enabled = false;
					}
					MainContextView.DispatchStrangeEvent(EventGlobal.E_UIVictoryShow);
				}
				else
				{
					loose = true;
					if(MenuView.instance != null && MenuView.instance.gameObject.GetComponent<Button>() != null)
					{
						MenuView.instance.gameObject.GetComponent<Button>().enabled = false;
					}
					MainContextView.DispatchStrangeEvent(EventGlobal.E_UIDefeatShow);
				
					Log.Write("Lose condition called!");
				}
			}
		}
		else
		{
			// With no EnemyGenerator in the scene, defeat is shown directly, without the
			// wined/loose check made above.
			loose = true;
			
			if(MenuView.instance != null && MenuView.instance.gameObject.GetComponent<Button>() != null)
			{
				MenuView.instance.gameObject.GetComponent<Button>().enabled = false;
			}
			MainContextView.DispatchStrangeEvent(EventGlobal.E_UIDefeatShow);
			
			Log.Write("Lose condition called!");
		}
	}

	public void StartGameUpdatePvp()
	{
		// The poll coroutine is kept in startGameUpdatePvpCor, while the win-timer coroutine is
		// started without keeping a reference.
		startGameUpdatePvpCor = StartGameUpdatePvpCor();
		StartCoroutine(startGameUpdatePvpCor);
		StartCoroutine(StartGameUpdatePvpWinnTimer());
	}

	IEnumerator StartGameUpdatePvpCor()
	{
		// Asks for a game update every half second, without end.
		while(true)
		{
			MainContextView.DispatchStrangeEvent(EventGlobal.E_WWWUpdateGame);
			yield return new WaitForSeconds(0.5f);
		}
		
	}

	IEnumerator StartGameUpdatePvpWinnTimer()
	{
		while(true)
		{
			if(NetworkingDataCacheModel.instance.isNetworking == true)
			{
				winTimer += Time.deltaTime;
				// The timer resets while more than one player remains; after 10 seconds alone the
				// match is won once.
				if(TurnManager.instance != null && TurnManager.instance.GetPlayersList().Count > 1)
				{
					winTimer = 0;
				}

				if(winTimer > 10)
				{
					Win();
				}
			}
			yield return null;
		}
	}
}
