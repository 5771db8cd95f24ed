using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJSON;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// PvP over HTTP against the game server's stand-in (stubs/GameServer, its own process on a free loopback port),
/// reached through the URL fields that the settings file sets. The engine is one per process, so the two players
/// are one game switching networkCache's user (its id, login key and place in the room) between them.
public partial class PvpTests : GameTest
{
	/// What the game keeps of one player: its server user, login key and place in the room.
	sealed class Player { public int userId = -1, room = -1, number = -1, playerId = -1; public string key = string.Empty; }

	readonly Process server;
	readonly StringBuilder serverLog = new StringBuilder();
	readonly string address;

	public PvpTests()
	{
		// Statics that outlive Engine.Reset: the PvP commands read and fill them.
		NetworkingDataCacheModel.instance = null;
		WWWCommand.url = WWWCommand.shard_url = WWWCommand.authorization_key = string.Empty;
		WWWResult.lastServerError = string.Empty;

		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		address = "http://127.0.0.1:" + port + "/";
		string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
		server = new Process
		{
			StartInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "\"" + dll + "\" " + port + " --bot-after 0")
			{
				UseShellExecute = false, RedirectStandardOutput = true,
			},
		};
		server.OutputDataReceived += (s, e) => { lock (serverLog) serverLog.AppendLine(e.Data); };
		server.Start();
		server.BeginOutputReadLine();
		try { WaitFor(() => ServerSaid("GameServer stand-in on " + address), false); }
		catch { Dispose(); throw; }
	}

	public override void Dispose()
	{
		if (!server.HasExited) server.Kill();
		server.WaitForExit();
		server.Dispose();
		base.Dispose();
	}

	bool ServerSaid(string text)
	{
		lock (serverLog) return serverLog.ToString().Contains(text);
	}

	/// HTTP answers come in real time while frames count game time: runs frames until done holds (at most 10 s).
	static void WaitFor(Func<bool> done, bool frames = true)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
			if (frames) Engine.Frame();
			Thread.Sleep(5);
		}
	}

	/// The city screen of a saved character, with the URL fields pointing at the server.
	void StartInCity()
	{
		SaveLoadDelete._user.characters.Add(new CharacterBuildModel
		{
			characterName = "Rhea", lvl = 3, maxLvlToPlay = 3, className = ClasesStateEnum.Sniper, MaxHP = 100, HP = 100, pvpPoints = 5,
		});
		SaveLoadDelete._user.inventory.Add(new CharacterInventoryModel());
		SaveLoadDelete.Save(SaveLoadDelete._user.name);
		SaveLoadDelete._user = new User();
		PlayerPrefs.SetInt("TutorialPlayGame", 1);
		PlayerPrefs.Save();
		string settings = Path.Combine(data, "settings.json");
		File.WriteAllText(settings, "{" + string.Join(", ", new[] { "UIInventoryView.goldURL", "UIInventoryView.testURL", "UISearchPlayersView.goldURL", "UISearchPlayersView.testURL" }
			.Select(k => "\"" + k + "\": \"" + address + "\"")) + "}");
		Program.Start(data, settings);
	}

	static NetworkingDataCacheModel Cache { get { return NetworkingDataCacheModel.instance; } }

	static void Dispatch(object evt, object data = null)
	{
		MainContextView.DispatchStrangeEvent(evt, data);
	}

	/// The search screen as a player uses it: picking the server points WWWCommand at the URL the settings gave the
	/// screen, then the screen registers a new user and searches until the server gives it a room, where it waits
	/// alone; then the player leaves the screen.
	Player FirstPlayerWaitsInARoom()
	{
		Dispatch(EventGlobal.E_UISearchPlayers);
		Click("UISearchPlayers/GoldServer");
		Assert.Equal(address, WWWCommand.url);
		WaitFor(() => Cache.RoomId > 0);
		Click("UISearchPlayers/back");
		Engine.Frame();
		return new Player { userId = Cache.user_id, key = WWWCommand.authorization_key, room = Cache.RoomId, number = Cache.PlayerNumber, playerId = Cache.PlayerId };
	}

	static void Become(Player p)
	{
		Cache.user_id = p.userId;
		Cache.isLoginToServer = p.key != string.Empty;
		WWWCommand.authorization_key = p.key;
		Cache.RoomId = p.room;
		Cache.PlayerNumber = p.number;
		Cache.PlayerId = p.playerId;
	}

	/// E_SearchPlayers as the player (it logs in first when it has no key); its place in the room is taken from the
	/// answer as the search screen takes it.
	static WWWResult Search(Player p)
	{
		Become(p);
		WWWResult result = null;
		EventCallback got = e => result = (WWWResult)e.data;
		MainContextView.AddListenerStrangeEvent(EventGlobal.E_SearchPlayersResult, got);
		Dispatch(EventGlobal.E_SearchPlayers);
		WaitFor(() => result != null);
		MainContextView.RemoveListenerStrangeEvent(EventGlobal.E_SearchPlayersResult, got);
		JSONNode answer = result.jsonNode["data"];
		p.userId = Cache.user_id;
		p.key = WWWCommand.authorization_key;
		if (answer["room_id"] != null) p.room = answer["room_id"].AsInt;
		if (answer["player_number"] != null) p.number = answer["player_number"].AsInt;
		if (answer["player_id"] != null) p.playerId = answer["player_id"].AsInt;
		Become(p);
		return result;
	}

	[Fact]
	public void TwoPlayersShareARoomSeeEachOthersReadyStateAndTheirResultsReachTheLeague()
	{
		StartInCity();
		Player first = FirstPlayerWaitsInARoom();
		Assert.Equal(-1, first.number);

		// A second player (a new user) fills the room; the first one's next search gets its place too.
		Player second = new Player();
		Assert.False(Search(second).errorResult);
		Search(first);
		Assert.NotEqual(first.userId, second.userId);
		Assert.Equal(first.room, second.room);
		Assert.Equal(2, second.number);
		Assert.Equal(1, first.number);

		// The server holds the first player-ready answer until the second player is ready too.
		Become(first);
		Cache.wait_time = -1;
		Dispatch(EventGlobal.E_WWWSetCharBuildModelToServer);
		Become(second);
		Dispatch(EventGlobal.E_WWWSetCharBuildModelToServer);
		WaitFor(() => Cache.wait_time >= 0);
		foreach (Player p in new[] { first, second })
		{
			Player other = p == first ? second : first;
			Become(p);
			Cache.EventFromServer.Clear();
			Dispatch(EventGlobal.E_WWWGetAllCharBuildModelFromServer);
			WaitFor(() => Cache.EventFromServer.Count == 2);
			NetworkingEventJsonModel state = Assert.Single(Cache.EventFromServer, e => e.Player_id == other.playerId);
			Assert.Equal(other.number, state.PlayerNumber);
			Assert.Equal("Rhea", state.data["data"]["characterName"].Value);
		}

		// Victory and defeat reach the server; the league it gives then counts the win only.
		Become(first);
		Dispatch(EventGlobal.E_WWWPlayerVictory);
		WaitFor(() => ServerSaid("/game/player-victory user " + first.userId + ": {\"data\":{\"win\":true,\"wins\":1,\"losses\":0}}"));
		Become(second);
		Dispatch(EventGlobal.E_WWPlayerDefeat);
		WaitFor(() => ServerSaid("/game/player-victory user " + second.userId + ": {\"data\":{\"win\":false,\"wins\":0,\"losses\":1}}"));
		Cache.leage = -1;
		Dispatch(EventGlobal.E_WWWGetLeage);
		WaitFor(() => Cache.leage > 0);
		Assert.Equal(14, Cache.leage);
		Become(first);
		Dispatch(EventGlobal.E_WWWGetLeage);
		WaitFor(() => Cache.leage != 14);
		Assert.Equal(13, Cache.leage);
		Assert.Equal(1, CharacterBuildModel.instance.currentLeague);
		Assert.Equal(3, CharacterBuildModel.instance.currentLeagueGroup);
	}

	[Fact]
	public void SearchingAgainWhenAlreadyMatchedEndsThatGameAndTheNextSearchGetsANewRoom()
	{
		StartInCity();
		Player first = FirstPlayerWaitsInARoom();
		Search(new Player());
		Search(first);
		int room = first.room;

		WWWResult refused = Search(first);

		Assert.True(refused.errorResult);
		Assert.Contains("already-connected", WWWResult.lastServerError);
		WaitFor(() => ServerSaid("/game/end user " + first.userId + ": {\"data\":{\"room_id\":" + room + "}}"));
		Search(first);
		Assert.NotEqual(room, first.room);
	}

	[Fact]
	public void JoiningARoomThatHasEndedReopensTheSearchWithoutLoadingTheLevel()
	{
		StartInCity();
		Player first = FirstPlayerWaitsInARoom();
		Dispatch(EventGlobal.E_LoadWWWGameEnd);
		WaitFor(() => ServerSaid("/game/end user " + first.userId + ": {\"data\":{\"room_id\":" + first.room + "}}"));

		Dispatch(EventGlobal.E_LoadWWWGameStart, new LevelLoadModel("Pvp4Level1", true));
		WaitFor(() => GameObject.Find("UISearchPlayers") != null);
		Engine.Run(1f);

		Assert.Equal(-1, Cache.RoomId);
		Assert.Equal(-1, Cache.PlayerNumber);
		Assert.False(Cache.isLoginToServer);
		Assert.False(Cache.isNetworking);
		Assert.Equal("main", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ARequestThatGetsNoAnswerComesBackAsAnErrorResult()
	{
		StartInCity();
		FirstPlayerWaitsInARoom();
		server.Kill();
		server.WaitForExit();

		WWWResult result = null;
		Dispatch(EventGlobal.E_Www, new WWWModel("game/player-league/get", new JSONClass(), r => result = r));
		WaitFor(() => result != null);

		Assert.True(result.errorResult);
		Assert.NotEqual(string.Empty, WWWResult.lastServerError);
	}
}
