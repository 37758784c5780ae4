using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.eventbus;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Paged cache of the global leaderboard, fetched from the server a range at a time, with the
	/// local player's own position and row. Its fetching and the reading of its cache are owned by
	/// issue 11 (leaderboards) and issue 6 (server calls).
	/// </summary>
	public class GlobalLeaderboardModel : IDisposable
	{
		private readonly IPangolinCoroutineRunner coroutineRunner;

		/// <summary>
		/// The fetched entries by their global index (0 is the top of the board).
		/// </summary>
		private readonly Dictionary<int, LeagueRoomEntryTO> cachedEntries = new Dictionary<int, LeagueRoomEntryTO>();

		/// <summary>
		/// The player's own position as last fetched; null when not known.
		/// </summary>
		private int? myPosition;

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
			throw new NotImplementedException();
		}

		/// <summary>
		/// Forgets every fetched entry and the player's own position.
		/// </summary>
		public void ClearCache()
		{
			this.cachedEntries.Clear();
			this.myPosition = null;
		}

		/// <summary>
		/// Fetches count entries from index start into the cache; run as a coroutine.
		/// </summary>
		public IEnumerator FetchRange(int start, int count)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The cached entries from index start, at most count of them.
		/// </summary>
		public List<LeagueRoomEntryTO> GetRange(int start, int count)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The player's position on the global board, or null when not known.
		/// </summary>
		public int? GetMyPosition()
		{
			throw new NotImplementedException();
		}

		public LeagueRoomEntryTO GetOrCreateMyEntry()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Whether the player's own row is to be shown as a separate sticky row.
		/// </summary>
		public bool AmIABlackWidow()
		{
			throw new NotImplementedException();
		}
	}
}
