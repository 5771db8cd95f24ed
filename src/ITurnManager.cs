using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turn manager interface
/// </summary>
public interface ITurnManager {

	///<summary>
	/// Sets the main player GameObject
	///</summary>
	void SetMainPlayer(GameObject mainPlayerGO);

	///<summary>
	/// Gets the main player GameObject
	///</summary>
	GameObject GetMainPlayer();

	///<summary>
	/// Sets the turn start
	///</summary>
	void SetTurnStart(bool state);

	///<summary>
	/// Gets the turn started.
	///</summary>
	bool GetTurnStarted();

	///<summary>
	/// Gets the turn number.
	///</summary>
	int GetTurnNumber();

	///<summary>
	/// Gets the players list.
	///</summary>
	List<Player> GetPlayersList();

	///<summary>
	/// Gets the current player.
	///</summary>
	Player GetCurrPlayer();

	///<summary>
	/// Gets the later player.
	///</summary>
	Player GetLatePlayer();

	///<summary>
	///  AddPlayer
	///</summary>
	void AddPlayer(Player currPlayer);

	///<summary>
	/// AddPlayer after player
	///</summary>
	void AddPlayerAfterPlayer(Player currPlayer, Player afterPlayer);

	///<summary>
	/// Removes the player.
	///</summary>
	void RemovePlayer(Player removePlayer);

	///<summary>
	/// Nexts the turn.
	///</summary>
	void NextTurn(bool noIcrememnt = false, bool skipWWW = false);

	/// <summary>
	/// The interface sets no order between Init and the Set and Add calls above it.
	/// </summary>
	void Init();

	/// <summary>
	/// Takes a whole list, unlike AddPlayer and AddPlayerAfterPlayer, which each take one Player.
	/// </summary>
	void AddPlayerNetworking(List<Player> playerslist);

	/// <summary>
	/// Declared separately from GetCurrPlayer and GetLatePlayer, so it has its own return value.
	/// </summary>
	Player GetNextTurnPlayer();
}
