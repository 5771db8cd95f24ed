// A plain stand-in of the game's HTTP server (the real one is not rebuilt): it answers the paths that the game's
// WWW* commands post to, in the JSON shapes they send and read, keeping users, rooms and queued events in memory
// (all gone when it stops). It listens on 127.0.0.1 only.
//   dotnet run --project stubs/GameServer -- PORT [--start-delay SECONDS] [--bot-after SECONDS]
// A request carries the key given at auth/login in its Authorization header. Two players searching at once share
// a room; a player left alone for --bot-after seconds (default 20, 0: never) gets a bot, which mirrors its build.
// game/player-ready answers once every player of the room is ready (or after 30 s), with the seconds left until
// --start-delay (default 3) after the room filled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public static class GameServer
{
	sealed class User { public int id; public int wins, losses; public Member member, ended; }
	sealed class Room { public int id; public List<Member> members = new List<Member>(); public DateTime created, filled; }
	sealed class Member
	{
		public Room room; public User user; public int number, playerId;
		public bool delivered, active = true, reported;
		public DateTime searched;
		public string ready; public long readyAt;
		public JsonArray pending = new JsonArray();
	}
	sealed class Held { public HttpListenerContext ctx; public Member member; public DateTime until; }
	sealed class Refused : Exception { public int status; public Refused(int status, string error) : base(error) { this.status = status; } }

	const int RoomSize = 2;
	static readonly string[] RoomPaths = { "game/player-ready", "game/player-ready/get", "game/update", "game/player-victory" };
	static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static readonly Regex PlayerNumber = new Regex(@"(PlayerNumber\\*""\s*:\s*)\d+");
	static readonly Dictionary<int, User> users = new Dictionary<int, User>();
	static readonly Dictionary<string, User> keys = new Dictionary<string, User>();
	static readonly List<Room> waiting = new List<Room>();
	static readonly List<Held> held = new List<Held>();
	static int lastRoom, lastPlayer;
	static double startDelay = 3, botAfter = 20;

	public static void Main(string[] args)
	{
		int port = int.Parse(args[0]);
		for (int i = 1; i + 1 < args.Length; i++)
		{
			if (args[i] == "--start-delay") startDelay = double.Parse(args[++i]);
			else if (args[i] == "--bot-after") botAfter = double.Parse(args[++i]);
		}
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("GameServer stand-in on http://127.0.0.1:" + port + "/");
		Task<HttpListenerContext> next = listener.GetContextAsync();
		while (true)
		{
			if (next.Wait(200))
			{
				Handle(next.Result);
				next = listener.GetContextAsync();
			}
			foreach (Held h in held.Where(h => h.until < DateTime.UtcNow).ToArray())
				AnswerHeld(h);
		}
	}

	static void Handle(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath.Trim('/');
		string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
		JsonObject request = null;
		try { request = JsonNode.Parse(body) as JsonObject; } catch (JsonException) { }
		User user;
		keys.TryGetValue(ctx.Request.Headers["Authorization"] ?? "", out user);
		try
		{
			JsonObject answer = Answer(path, request ?? new JsonObject(), user, ctx);
			if (answer != null) Send(ctx, 200, answer, path, user);
		}
		catch (Refused e)
		{
			Send(ctx, e.status, new JsonObject { ["errors"] = new JsonArray(e.Message) }, path, user);
		}
		catch (Exception e)
		{
			Send(ctx, 500, new JsonObject { ["errors"] = new JsonArray(e.Message) }, path, user);
		}
	}

	static void Send(HttpListenerContext ctx, int status, JsonObject answer, string path, User user)
	{
		string text = answer.ToJsonString(Json);
		Console.WriteLine(status + " /" + path + " user " + (user == null ? "-" : user.id.ToString()) + ": " + (text.Length > 300 ? text.Substring(0, 300) + "..." : text));
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		try
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
		catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
		{
			Console.WriteLine("  (the client is gone: " + e.Message + ")");
		}
	}

	static JsonObject Data(JsonObject data) { return new JsonObject { ["data"] = data }; }

	static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

	static JsonObject Answer(string path, JsonObject request, User user, HttpListenerContext ctx)
	{
		if (path == "hi") return Data(new JsonObject { ["time"] = Now() });
		if (path == "auth/register")
		{
			User created = NewUser(users.Count == 0 ? 1 : users.Keys.Max() + 1);
			return new JsonObject { ["user_id"] = created.id };
		}
		if (path == "auth/login")
		{
			int id;
			if (!int.TryParse(request["user_id"]?.ToString(), out id) || id <= 0) throw new Refused(400, "user-not-found");
			// An id this run has not seen (it forgets everything when it stops) is taken as that user's.
			User known;
			if (!users.TryGetValue(id, out known)) known = NewUser(id);
			string key = Guid.NewGuid().ToString("N");
			keys[key] = known;
			return new JsonObject { ["authorization_key"] = key, ["data"] = new JsonObject { ["user_id"] = id } };
		}
		if (user == null) throw new Refused(401, "unauthorized");

		// The game sends its result and game/end at once: a result that comes after the end is the ended room's.
		Member m = user.member ?? (path == "game/player-victory" ? user.ended : null);
		switch (path)
		{
			case "game/search-players":
				return Search(user);
			case "game/player-league/get":
				// One group up (IV to I, then the next league) for each win: 14, 13, 12, 11, 24, ...
				return Data(new JsonObject { ["leage"] = (1 + user.wins / 4) * 10 + 4 - user.wins % 4 });
			case "game/end":
				if (m == null) return Data(new JsonObject());
				m.active = false;
				user.member = null;
				user.ended = m;
				waiting.Remove(m.room);
				ReleaseReady(m.room);
				return Data(new JsonObject { ["room_id"] = m.room.id });
		}

		if (m == null && RoomPaths.Contains(path)) throw new Refused(400, "no-room");
		switch (path)
		{
			case "game/player-ready":
				m.ready = request["json"]?.ToString();
				m.readyAt = Now();
				foreach (Member bot in m.room.members.Where(x => x.user == null))
				{
					bot.ready = PlayerNumber.Replace(m.ready, "${1}" + bot.number, 1);
					bot.readyAt = m.readyAt;
				}
				held.Add(new Held { ctx = ctx, member = m, until = DateTime.UtcNow.AddSeconds(30) });
				ReleaseReady(m.room);
				return null;
			case "game/player-ready/get":
				return Data(new JsonObject
				{
					["states"] = new JsonArray(m.room.members.Where(x => x.ready != null).Select(x => (JsonNode)State(x, x.ready, x.readyAt)).ToArray()),
					["players"] = Players(m.room)
				});
			case "game/update":
				JsonObject sent = request["data"] as JsonObject;
				if (sent != null)
				{
					foreach (Member other in m.room.members.Where(x => x != m && x.user != null && x.active))
						other.pending.Add(State(m, sent.ToJsonString(Json), Now()));
				}
				JsonArray states = m.pending;
				m.pending = new JsonArray();
				return Data(new JsonObject { ["states"] = states, ["players"] = Players(m.room) });
			case "game/player-victory":
				// Each player's result counts once a match.
				bool win = request["win"]?.ToString() == "true";
				if (!m.reported)
				{
					m.reported = true;
					if (win) user.wins++; else user.losses++;
				}
				return Data(new JsonObject { ["win"] = win, ["wins"] = user.wins, ["losses"] = user.losses });
		}
		throw new Refused(404, "unknown-path");
	}

	static User NewUser(int id)
	{
		User u = new User { id = id };
		users[id] = u;
		return u;
	}

	static JsonObject Search(User user)
	{
		// A waiting player that stopped searching (it polls while it searches) leaves its room.
		foreach (Room stale in waiting.Where(r => r.members.All(x => (DateTime.UtcNow - x.searched).TotalSeconds > 10)).ToArray())
		{
			waiting.Remove(stale);
			foreach (Member gone in stale.members) gone.user.member = null;
		}
		Member m = user.member;
		if (m == null)
		{
			Room room = waiting.FirstOrDefault();
			if (room == null)
			{
				room = new Room { id = ++lastRoom, created = DateTime.UtcNow };
				waiting.Add(room);
			}
			m = Join(room, user);
		}
		else if (m.delivered)
			throw new Refused(409, "already-connected");
		m.searched = DateTime.UtcNow;

		if (m.room.members.Count < RoomSize && botAfter > 0 && (DateTime.UtcNow - m.room.created).TotalSeconds >= botAfter)
			Join(m.room, null);
		if (m.room.members.Count < RoomSize)
			return Data(new JsonObject { ["room_id"] = m.room.id });

		m.delivered = true;
		return Data(new JsonObject { ["room_id"] = m.room.id, ["player_number"] = m.number, ["player_id"] = m.playerId });
	}

	static Member Join(Room room, User user)
	{
		Member m = new Member { room = room, user = user, number = room.members.Count + 1, playerId = ++lastPlayer };
		room.members.Add(m);
		if (user != null) user.member = m;
		if (room.members.Count == RoomSize)
		{
			room.filled = DateTime.UtcNow;
			waiting.Remove(room);
		}
		return m;
	}

	static JsonObject State(Member from, string json, long at)
	{
		return new JsonObject { ["player_id"] = from.playerId, ["created_at"] = at, ["json"] = json };
	}

	static JsonArray Players(Room room)
	{
		return new JsonArray(room.members.Select(x => (JsonNode)new JsonObject { ["player_id"] = x.playerId, ["active"] = x.active }).ToArray());
	}

	// The held player-ready answers of a room go out once each player still in it has sent its state.
	static void ReleaseReady(Room room)
	{
		if (room.members.Any(x => x.active && x.ready == null)) return;
		foreach (Held h in held.Where(h => h.member.room == room).ToArray())
			AnswerHeld(h);
	}

	static void AnswerHeld(Held h)
	{
		held.Remove(h);
		double left = Math.Max(0, (h.member.room.filled.AddSeconds(startDelay) - DateTime.UtcNow).TotalSeconds);
		Send(h.ctx, 200, Data(new JsonObject { ["wait_time"] = (int)Math.Ceiling(left) }), "game/player-ready", h.member.user);
	}
}
