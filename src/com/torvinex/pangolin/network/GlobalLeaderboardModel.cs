using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.eventbus;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Paged cache of the global leaderboard, fetched from the server a range at a time, with the
	/// local player's own position and row.
	/// </summary>
	public class GlobalLeaderboardModel : IDisposable
	{
		private readonly IPangolinCoroutineRunner coroutineRunner;

		/// <summary>
		/// The fetched entries by their global index (0 is the top of the board).
		/// </summary>
		private readonly Dictionary<int, LeagueRoomEntryTO> cachedEntries = new Dictionary<int, LeagueRoomEntryTO>();

		/// <summary>
		/// The player's own rank (global index plus one) as last fetched; null when not known.
		/// </summary>
		private int? myPosition;

		/// <summary>
		/// How long fetched rows are kept before the board is fetched anew.
		/// </summary>
		private static readonly TimeSpan CacheLifetime = TimeSpan.FromMinutes(5);

		/// <summary>
		/// When the first row now in the cache was fetched.
		/// </summary>
		private DateTime cacheStartTime;

		/// <summary>
		/// The bus the profile listeners are on; null while not listening.
		/// </summary>
		private EventBus profileBus;

		public GlobalLeaderboardModel(IPangolinCoroutineRunner coroutineRunner)
		{
			this.coroutineRunner = coroutineRunner;
		}

		/// <summary>
		/// Listens to the profile so the player's own row follows profile changes.
		/// </summary>
		public void SetupProfileUtilListeners()
		{
			if (this.profileBus != null)
			{
				return;
			}
			// The profile util sends its load events on the app bus.
			this.profileBus = App.Instance.Bus;
			this.profileBus.AddListener<LoadEvent>(this.HandleProfileLoaded);
		}

		/// <summary>
		/// A profile was loaded or replaced (start, recovery, new game): the cached board and the own
		/// position in it belonged to the profile before, so they are dropped and the next fetch
		/// builds them for this one.
		/// </summary>
		private void HandleProfileLoaded(LoadEvent e)
		{
			bool hadPosition = this.myPosition.HasValue;
			this.ClearCache();
			if (hadPosition)
			{
				this.profileBus.Fire(new GlobalLeaderboardMyPositionChanged { position = null });
			}
		}

		public void Dispose()
		{
			if (this.profileBus != null)
			{
				this.profileBus.RemoveListener<LoadEvent>(this.HandleProfileLoaded);
				this.profileBus = null;
			}
			this.ClearCache();
		}

		public bool ShouldExpireCache()
		{
			return this.cachedEntries.Count > 0 && DateTime.UtcNow - this.cacheStartTime >= CacheLifetime;
		}

		/// <summary>
		/// Forgets every fetched entry and the player's own position.
		/// </summary>
		public void ClearCache()
		{
			this.cachedEntries.Clear();
			this.myPosition = null;
			this.cacheStartTime = default(DateTime);
		}

		/// <summary>
		/// Fetches count entries from index start into the cache; run as a coroutine. Rows already
		/// cached are not fetched again; a row that comes back changed is announced with
		/// GlobalLeaderboardEntryUpdated, and a new own position with GlobalLeaderboardMyPositionChanged.
		/// </summary>
		public IEnumerator FetchRange(int start, int count)
		{
			if (start < 0 || count <= 0 || this.IsRangeCached(start, count))
			{
				yield break;
			}
			NetworkManager network = App.Instance.Network;
			if (network == null || network.State != NetworkManager.NetworkState.Connected)
			{
				yield break;
			}
			GetGlobalLeaderboardResp answer = null;
			yield return this.coroutineRunner.StartCoroutine(network.RunCommand(new GetGlobalLeaderboardCommand(start, count, response => answer = response)));
			if (answer != null)
			{
				this.ReceiveRange(start, answer);
			}
		}

		private bool IsRangeCached(int start, int count)
		{
			for (int i = start; i < start + count; i++)
			{
				if (!this.cachedEntries.ContainsKey(i))
				{
					return false;
				}
			}
			return true;
		}

		private void ReceiveRange(int start, GetGlobalLeaderboardResp answer)
		{
			if (this.cachedEntries.Count == 0)
			{
				this.cacheStartTime = DateTime.UtcNow;
			}
			EventBus bus = App.Instance.Bus;
			List<LeagueRoomEntryTO> entries = answer.entries ?? new List<LeagueRoomEntryTO>();
			for (int i = 0; i < entries.Count; i++)
			{
				LeagueRoomEntryTO old;
				bool wasCached = this.cachedEntries.TryGetValue(start + i, out old);
				this.cachedEntries[start + i] = entries[i];
				if (wasCached && (old.Clide != entries[i].Clide || old.Score != entries[i].Score))
				{
					bus.Fire(new GlobalLeaderboardEntryUpdated { globalIndex = start + i, entry = entries[i] });
				}
			}
			// The server gives the player's global index; the rank shown is one more.
			int? position = answer.myPosition.HasValue ? answer.myPosition.Value + 1 : (int?)null;
			if (position != this.myPosition)
			{
				this.myPosition = position;
				bus.Fire(new GlobalLeaderboardMyPositionChanged { position = position });
			}
		}

		/// <summary>
		/// The cached entries from index start, at most count of them; they stop at the first row
		/// not cached.
		/// </summary>
		public List<LeagueRoomEntryTO> GetRange(int start, int count)
		{
			var range = new List<LeagueRoomEntryTO>();
			LeagueRoomEntryTO entry;
			for (int i = start; i < start + count && this.cachedEntries.TryGetValue(i, out entry); i++)
			{
				range.Add(entry);
			}
			return range;
		}

		/// <summary>
		/// The player's rank on the global board (global index plus one), or null when not known.
		/// </summary>
		public int? GetMyPosition()
		{
			return this.myPosition;
		}

		/// <summary>
		/// The player's row: the fetched one at the player's position, else one made from the profile
		/// (the high score, name and picture).
		/// </summary>
		public LeagueRoomEntryTO GetOrCreateMyEntry()
		{
			PlayerProfile profile = App.Instance.Profile;
			LeagueRoomEntryTO entry;
			if (this.myPosition.HasValue && this.cachedEntries.TryGetValue(this.myPosition.Value - 1, out entry) &&
			    entry.Clide == profile.GetServerOrLocalClide())
			{
				return entry;
			}
			entry = new LeagueRoomEntryTO();
			entry.Clide = profile.GetServerOrLocalClide();
			entry.Score = profile.Stats.Get(StatType.HIGH_SCORE);
			entry.PlayerInfo = profile.MakeLeagueRoomPlayerInfoTo();
			return entry;
		}

		/// <summary>
		/// Whether the player's own row is to be shown as a separate sticky row: when the player has a
		/// place on the board.
		/// </summary>
		public bool AmIABlackWidow()
		{
			return this.myPosition.HasValue;
		}
	}
}
