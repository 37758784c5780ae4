// Stand-in for the game server: listens on 127.0.0.1 at its port, keeps players in memory and
// answers the game's messages, JSON over HTTP POST:
//   /login {cinta, loginBy, appVersion, migratedFrom} -> {clide, cinta, ticketSeconds,
//          serverTime, maintenance[, upgrade, latestVersion]}; an empty or unknown cinta makes a
//          new account; a game older than LatestVersion is asked to upgrade (OPTIONAL or FORCE).
//   /rpc   {clide, appVersion, calls: [{service, rpc, header, request}]} -> {serverTime,
//          maintenance, results: [{response} or {error}]}, one result a call, in order.
// Game calls: SYNC, UPDATE_AUDIT, UPDATE_LEAGUE_ROOM, COMPLETE_EVENT_MISSION, CONSUME_REWARDS,
// START_EVENT, START_EVENT_MISSION, GET_PLAYER_BASIC_INFO, COMPLETE_RESTORE_AUDIT,
// GET_GLOBAL_LEADERBOARD; user: RECOVER_LOGIN; cms: FETCH (the server holds no newer configs).
// League rooms hold the stored players of the asked tier, filled up with bots. A holiday's
// start answers its leaderboard group from the holidays of the game's config (Resources/config);
// UPDATE_HOLIDAY_LEADERBOARD keeps the player's entry in its group and answers the group's
// entries, filled up with bots as a league room is.
// A new account holds the server's gifts; SYNC gives the rewards held, CONSUME_REWARDS lets them go.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PangolinServer
{
	public class GameServer : IDisposable
	{
		/// <summary>The rows of a league room: its players, then bots up to this many.</summary>
		public const int RoomSize = 15;

		const int TicketSeconds = 3600;

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly Dictionary<string, PlayerRecord> playersByClide = new Dictionary<string, PlayerRecord>();
		readonly List<PlayerRecord> players = new List<PlayerRecord>();
		/// <summary>The entries of each holiday leaderboard group, by player.</summary>
		readonly Dictionary<string, Dictionary<string, JObject>> holidayGroups = new Dictionary<string, Dictionary<string, JObject>>();
		readonly Random random = new Random();
		Thread thread;

		public GameServer(int port)
		{
			Port = port;
			// Both names of the loopback address that the game may send as the host.
			this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			this.listener.Prefixes.Add("http://localhost:" + port + "/");
		}

		public int Port { get; private set; }

		/// <summary>Whether the server says it is in maintenance.</summary>
		public bool Maintenance { get; set; }

		/// <summary>The newest version of the game; an older game is asked to upgrade. Null when none.</summary>
		public Version LatestVersion { get; set; }

		/// <summary>Whether the upgrade it asks for is forced rather than optional.</summary>
		public bool ForceUpgrade { get; set; }

		/// <summary>Rewards (the game's Reward JSON) that each new account holds until the game consumes them.</summary>
		public JArray Gifts { get; } = new JArray();

		/// <summary>Where the server writes what it does.</summary>
		public Action<string> Log = Console.WriteLine;

		public void Start()
		{
			this.listener.Start();
			this.thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
			this.thread.Start();
			Log("[server] listening on 127.0.0.1:" + Port);
		}

		public void Dispose()
		{
			if (this.listener.IsListening)
			{
				this.listener.Stop();
				Log("[server] stopped");
			}
			this.listener.Close();
		}

		/// <summary>The stored player of this server id, or null.</summary>
		public PlayerRecord FindPlayer(string clide)
		{
			lock (this.gate)
			{
				PlayerRecord player;
				return clide != null && this.playersByClide.TryGetValue(clide, out player) ? player : null;
			}
		}

		/// <summary>Stores a player made outside a login (a rival on the global board).</summary>
		public void AddPlayer(PlayerRecord player)
		{
			lock (this.gate)
			{
				this.playersByClide[player.Clide] = player;
				this.players.Add(player);
			}
		}

		void Listen()
		{
			while (this.listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = this.listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			int status = 200;
			JObject answer;
			try
			{
				JObject message;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					message = JObject.Parse(reader.ReadToEnd());
				}
				lock (this.gate)
				{
					switch (context.Request.Url.AbsolutePath)
					{
						case "/login":
							answer = Login(message);
							break;
						case "/rpc":
							answer = Rpc(message);
							break;
						default:
							status = 404;
							answer = new JObject { { "error", "no such path" } };
							break;
					}
				}
			}
			catch (Exception e)
			{
				status = e is ServerRefusal ? 403 : 400;
				answer = new JObject { { "error", e.Message } };
			}
			if (status == 200)
			{
				answer["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				answer["maintenance"] = Maintenance;
			}
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e)
			{
				Log("[server] could not answer: " + e.Message);
			}
		}

		JObject Login(JObject message)
		{
			string cinta = (string)message["cinta"];
			PlayerRecord player = string.IsNullOrEmpty(cinta) ? null : this.players.Find(p => p.Cinta == cinta);
			if (player == null)
			{
				player = new PlayerRecord
				{
					Clide = "player" + (this.players.Count + 1),
					Cinta = NewSecret(32),
					RecoveryCode = NewSecret(8).ToUpperInvariant(),
					Rewards = (JArray)this.Gifts.DeepClone(),
				};
				this.players.Add(player);
				this.playersByClide[player.Clide] = player;
				Log("[server] new account " + player.Clide + " (recovery code " + player.RecoveryCode + ")");
			}
			string migratedFrom = (string)message["migratedFrom"];
			if (!string.IsNullOrEmpty(migratedFrom))
			{
				PlayerRecord from = FindPlayer(migratedFrom);
				if (from != null && from != player)
				{
					player.Migrations.Add(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
					Log("[server] " + player.Clide + " recovered on the device of " + from.Clide);
				}
			}
			Log("[server] login " + player.Clide);
			var answer = new JObject
			{
				{ "clide", player.Clide },
				{ "cinta", player.Cinta },
				{ "ticketSeconds", TicketSeconds },
			};
			Version version;
			if (LatestVersion != null && Version.TryParse((string)message["appVersion"], out version) && version < LatestVersion)
			{
				answer["upgrade"] = ForceUpgrade ? "FORCE" : "OPTIONAL";
				// The stand-in has no store: its news of the version names no address to get it.
				answer["latestVersion"] = new JObject();
				Log("[server] asks " + player.Clide + " to upgrade from " + version + " to " + LatestVersion);
			}
			return answer;
		}

		JObject Rpc(JObject message)
		{
			PlayerRecord player = FindPlayer((string)message["clide"]);
			if (player == null)
			{
				throw new ServerRefusal("not logged in");
			}
			var results = new JArray();
			foreach (JObject call in (message["calls"] as JArray ?? new JArray()).OfType<JObject>())
			{
				string name = call["service"] + "/" + call["rpc"];
				JObject request = call["request"] as JObject ?? new JObject();
				try
				{
					results.Add(new JObject { { "response", Call(player, name, request) } });
					Log("[server] " + player.Clide + " " + name);
				}
				catch (ServerRefusal e)
				{
					results.Add(new JObject { { "error", e.Message } });
					Log("[server] " + player.Clide + " " + name + " refused: " + e.Message);
				}
			}
			return new JObject { { "results", results } };
		}

		JObject Call(PlayerRecord player, string name, JObject request)
		{
			switch (name)
			{
				case "game/SYNC":
					return new JObject
					{
						{ "userProfile", player.Profile },
						{ "restorePending", player.RestorePending && player.Profile != null },
						{ "isLegend", false },
						{ "isIAPBlocked", false },
						{ "leagueRoom", new JObject { { "Entries", RoomEntries(player) } } },
						{ "rewards", player.Rewards },
					};
				case "game/UPDATE_AUDIT":
					Store(player, request["userProfile"]);
					return new JObject();
				case "game/COMPLETE_EVENT_MISSION":
					Store(player, request["profile"]);
					return new JObject();
				case "game/UPDATE_LEAGUE_ROOM":
					Store(player, request["profile"]);
					player.TierId = (string)request["tierId"];
					return new JObject { { "leagueRoom", new JObject { { "Entries", RoomEntries(player) } } } };
				case "game/CONSUME_REWARDS":
					player.Rewards = new JArray();
					return new JObject();
				case "game/START_EVENT":
					player.StartedEvents.Add((string)request["eventId"]);
					return StartEvent((string)request["eventId"]);
				case "game/UPDATE_HOLIDAY_LEADERBOARD":
					return new JObject { { "leagueRoom", new JObject { { "Entries", GroupEntries(player, (string)request["leaderboardGroupId"], request["entry"] as JObject) } } } };
				case "game/START_EVENT_MISSION":
					return new JObject();
				case "game/COMPLETE_RESTORE_AUDIT":
					player.RestorePending = false;
					return new JObject();
				case "game/GET_PLAYER_BASIC_INFO":
					var infos = new JArray();
					foreach (JToken clide in request["clides"] as JArray ?? new JArray())
					{
						PlayerRecord other = FindPlayer((string)clide);
						infos.Add(new JObject
						{
							{ "name", other != null && other.Profile != null ? other.Profile["Name"] : null },
							{ "migrations", new JArray(other != null ? other.Migrations : new List<long>()) },
						});
					}
					return new JObject { { "infos", infos } };
				case "game/GET_GLOBAL_LEADERBOARD":
					return GlobalLeaderboard(player, (int?)request["start"] ?? 0, (int?)request["count"] ?? 0);
				case "user/RECOVER_LOGIN":
					string code = (string)request["recoveryCode"];
					PlayerRecord recovered = this.players.Find(p => string.Equals(p.RecoveryCode, code, StringComparison.OrdinalIgnoreCase));
					if (recovered != null && recovered.Profile != null)
					{
						recovered.RestorePending = true;
					}
					return new JObject { { "cinta", recovered != null ? recovered.Cinta : string.Empty } };
				case "cms/FETCH":
					return new JObject { { "configs", new JArray() } };
				default:
					throw new ServerRefusal("unknown call " + name);
			}
		}

		/// <summary>
		/// The start of an event: for a holiday of the game's shipped config, its one leaderboard
		/// group ("&lt;id&gt;-1") and the group's end, when the last start of the registration spread
		/// has run the leaderboard's duration (Unix milliseconds); nothing for another event.
		/// </summary>
		static JObject StartEvent(string eventId)
		{
			JObject holiday = Holidays().FirstOrDefault(h => (string)h["id"] == eventId);
			if (holiday == null)
			{
				return new JObject();
			}
			JToken timings = holiday["timings"];
			TimeSpan run = timings["visibleDuration"].ToObject<TimeSpan>() + timings["registrationDuration"].ToObject<TimeSpan>() +
			               timings["startSpread"].ToObject<TimeSpan>() + timings["leaderboardDuration"].ToObject<TimeSpan>();
			return new JObject
			{
				{ "leaderboardGroupId", eventId + "-1" },
				{ "leaderboardEndTimeMsecs", (long)holiday["showDateMsecs"] + (long)run.TotalMilliseconds },
			};
		}

		/// <summary>The holidays of the game's config, shipped beside this program as beside the game.</summary>
		static IEnumerable<JObject> Holidays()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "config", "GameConfig.json");
			JObject config = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
			return (config["holidays"] as JArray ?? new JArray()).OfType<JObject>();
		}

		static void Store(PlayerRecord player, JToken profile)
		{
			JObject stored = profile as JObject;
			if (stored != null)
			{
				player.Profile = stored;
			}
		}

		/// <summary>
		/// The player's league room: the stored players of its tier (the player first), then bots
		/// "Rival 1".. with scores falling by 100 from RoomSize * 100. Empty until the player asks
		/// for a tier.
		/// </summary>
		JArray RoomEntries(PlayerRecord player)
		{
			var entries = new JArray();
			if (player.TierId == null)
			{
				return entries;
			}
			var members = new List<PlayerRecord> { player };
			members.AddRange(this.players.Where(p => p != player && p.TierId == player.TierId).Take(RoomSize - 1));
			foreach (PlayerRecord member in members)
			{
				entries.Add(Entry(member, "CURRENT_WEEK_LEAGUE_SCORE"));
			}
			AddBots(entries, player.TierId);
			return entries;
		}

		/// <summary>
		/// A holiday leaderboard group's entries, the player's newest entry kept in it (under the
		/// player's server id), then bots as in a league room.
		/// </summary>
		JArray GroupEntries(PlayerRecord player, string groupId, JObject entry)
		{
			Dictionary<string, JObject> group;
			if (!this.holidayGroups.TryGetValue(groupId, out group))
			{
				this.holidayGroups[groupId] = group = new Dictionary<string, JObject>();
			}
			if (entry != null)
			{
				entry["Clide"] = player.Clide;
				group[player.Clide] = entry;
			}
			var entries = new JArray(group.Values.Take(RoomSize).Select(e => e.DeepClone()));
			AddBots(entries, groupId);
			return entries;
		}

		/// <summary>
		/// Fills a room up to RoomSize with bots "Rival 1".. whose scores fall by 100 from RoomSize * 100.
		/// </summary>
		static void AddBots(JArray entries, string roomId)
		{
			for (int bot = 0; entries.Count < RoomSize; bot++)
			{
				entries.Add(new JObject
				{
					{ "Clide", "bot-" + roomId + "-" + bot },
					{ "Score", (RoomSize - bot) * 100 },
					{ "PlayerInfo", new JObject
						{
							{ "Clide", "bot-" + roomId + "-" + bot },
							{ "Name", "Rival " + (bot + 1) },
							{ "ProfileImage", "ProfileImages/missing" },
							{ "Level", 1 },
							{ "CarLevel", 1 },
						}
					},
				});
			}
		}

		/// <summary>The global board: every stored player with a profile by high score, a range of it.</summary>
		JObject GlobalLeaderboard(PlayerRecord player, int start, int count)
		{
			List<PlayerRecord> ranked = this.players.Where(p => p.Profile != null)
				.OrderByDescending(p => Stat(p, "HIGH_SCORE")).ThenBy(p => p.Clide, StringComparer.Ordinal).ToList();
			var entries = new JArray();
			foreach (PlayerRecord member in ranked.Skip(Math.Max(0, start)).Take(Math.Max(0, count)))
			{
				entries.Add(Entry(member, "HIGH_SCORE"));
			}
			int position = ranked.IndexOf(player);
			return new JObject { { "entries", entries }, { "myPosition", position >= 0 ? (JToken)position : JValue.CreateNull() } };
		}

		static JObject Entry(PlayerRecord member, string stat)
		{
			JObject profile = member.Profile ?? new JObject();
			return new JObject
			{
				{ "Clide", member.Clide },
				{ "Score", Stat(member, stat) },
				{ "PlayerInfo", new JObject
					{
						{ "Clide", member.Clide },
						{ "Name", profile["Name"] },
						{ "ProfileImage", profile["ProfileImage"] },
					}
				},
			};
		}

		/// <summary>The amount of a stat in the player's stored profile; 0 without one.</summary>
		static long Stat(PlayerRecord player, string stat)
		{
			JArray stats = player.Profile != null ? player.Profile["Stats"] as JArray : null;
			JToken entry = stats == null ? null : stats.FirstOrDefault(s => (string)s["Stat"] == stat);
			return entry != null ? (long?)entry["Amount"] ?? 0 : 0;
		}

		string NewSecret(int length)
		{
			const string letters = "abcdefghijklmnopqrstuvwxyz0123456789";
			var secret = new StringBuilder();
			for (int i = 0; i < length; i++)
			{
				secret.Append(letters[this.random.Next(letters.Length)]);
			}
			return secret.ToString();
		}
	}
}
