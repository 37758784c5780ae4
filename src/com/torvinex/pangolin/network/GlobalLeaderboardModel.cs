using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Paged cache of the global leaderboard, fetched from the server a range at a time, with the
	/// local player's own position and row. Its fetching and caching are owned by issue 11
	/// (leaderboards) and issue 6 (server calls).
	/// </summary>
	public class GlobalLeaderboardModel : IDisposable
	{
		private readonly IPangolinCoroutineRunner coroutineRunner;

		public GlobalLeaderboardModel(IPangolinCoroutineRunner coroutineRunner)
		{
			this.coroutineRunner = coroutineRunner;
		}

		/// <summary>
		/// Listens to the profile so the player's own row follows profile changes.
		/// </summary>
		public void SetupProfileUtilListeners()
		{
			throw new NotImplementedException();
		}

		public void Dispose()
		{
			throw new NotImplementedException();
		}

		public bool ShouldExpireCache()
		{
			throw new NotImplementedException();
		}

		public void ClearCache()
		{
			throw new NotImplementedException();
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
