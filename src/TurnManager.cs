/*
 * Gives callers one shared turn manager. The static instance property returns the lazily created
 * TurnManagerLocal singleton, and each instance method here forwards its call to it unchanged, so
 * every TurnManager object reads and changes the same turn state. A second holder class builds a
 * TurnManagerNetwork singleton the same way, but instance does not return it.
 */
using UnityEngine;

using System.Collections.Generic;

public class TurnManager : ITurnManager {
    private sealed class TurnManagerNetworkCreator {
        /// <summary>
        /// The empty static constructor keeps the type from being marked beforefieldinit. The
        /// instance field below is therefore built on first access to this class rather than at an
        /// earlier point the runtime picks.
        /// </summary>
        static TurnManagerNetworkCreator () {
        }
        private static readonly TurnManagerNetwork instance = new TurnManagerNetwork ();
        public static TurnManagerNetwork Instance {
            get {
                return instance;
            }
        }
    }
    private sealed class TurnManagerLocalCreator {
        static TurnManagerLocalCreator () {
        }
        private static readonly TurnManagerLocal instance = new TurnManagerLocal();
        public static TurnManagerLocal Instance {
            get {
                return instance;
            }
        }
    }

    /// <summary>
    /// Returns the local manager whatever the networking state, so the network singleton is never
    /// handed out through this property.
    /// </summary>
    public static ITurnManager instance {
        get {
                return TurnManagerLocalCreator.Instance;
        }
    }

    public void SetMainPlayer (GameObject mainPlayerGO) {
        instance.SetMainPlayer(mainPlayerGO);
    }

    public GameObject GetMainPlayer () {
        return instance.GetMainPlayer();
    }

    public void SetTurnStart (bool state) {
        instance.SetTurnStart(state);
    }

    public bool GetTurnStarted () {
        return instance.GetTurnStarted();
    }

    public int GetTurnNumber () {
        return instance.GetTurnNumber();
    }

    public List<Player> GetPlayersList () {
        return instance.GetPlayersList();
    }

    public Player GetCurrPlayer () {
        return instance.GetCurrPlayer();
    }

    public Player GetLatePlayer () {
        return instance.GetLatePlayer();
    }

    public Player GetNextTurnPlayer () {
        return instance.GetNextTurnPlayer();
    }

    public void AddPlayer (Player currPlayer) {
        instance.AddPlayer(currPlayer);
    }

    public void AddPlayerAfterPlayer (Player currPlayer, Player afterPlayer) {
        instance.AddPlayerAfterPlayer(currPlayer, afterPlayer);
    }

    public void RemovePlayer (Player removePlayer) {
        instance.RemovePlayer(removePlayer);
    }

    /// <summary>
    /// Both flags pass straight through, and each implementation decides what they mean.
    /// </summary>
    public void NextTurn (bool noIcrememnt=false, bool skipWWW=false) {
        instance.NextTurn(noIcrememnt, skipWWW);
    }

    public void Init () {
        instance.Init();
    }

    public void AddPlayerNetworking (List<Player> playerslist) {
        instance.AddPlayerNetworking(playerslist);
    }

}
