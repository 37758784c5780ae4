using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// How one race is run: which stats it scores into, its leaderboard, its holiday, the player's
	/// vehicle and upgrades when they are overridden, and the limits on continues and rivals.
	/// </summary>
	public class RaceSettings
	{
		/// <summary>
		/// Replacements for buff rewards that the player's club effects allow.
		/// </summary>
		public class ClubSettingsData
		{
			public BuffReplacement[] BuffReplacements = new BuffReplacement[0];
		}

		/// <summary>
		/// A buff reward with one of the ValidBuffTags becomes ReplacementBuff, unless either club
		/// effect forbids replacements.
		/// </summary>
		public class BuffReplacement
		{
			public PlayerBuffReward ReplacementBuff;
			public Tag[] ValidBuffTags = new Tag[0];
			public string ClubEffectTag1;
			public string ClubEffectTag2;
		}

		public StatType ScoreStat;
		public StatType GamesPlayedStat;
		public HolidayConfig HolidayConfig;
		public ILeaderboardModel LeaderboardModel;
		public bool UseBoosts;
		public bool UseLeagueRoom;
		public bool EventEnabled;
		public bool ProgressMissions;
		public ResourceType SoftCurrencyResource;

		/// <summary>
		/// The vehicle to race with instead of the player's current one, or null.
		/// </summary>
		public com.torvinex.pangolin.model.VehicleProfileTO PlayerVehicle;

		/// <summary>
		/// Item upgrade levels to race with instead of the player's own, or null.
		/// </summary>
		public com.torvinex.pangolin.model.UpgradeItem[] UpgradeLevels;

		/// <summary>
		/// A negative value allows any number of continues.
		/// </summary>
		public int MaxContinues;

		/// <summary>
		/// -1 keeps the rival tracker's own count.
		/// </summary>
		public int NumRivalsAbove = -1;

		/// <summary>
		/// -1 keeps the rival tracker's own count.
		/// </summary>
		public int NumRivalsBelow = -1;

		public ClubSettingsData ClubSettings = new ClubSettingsData();

		/// <summary>
		/// The shop that sells to the player in this race.
		/// </summary>
		public PlayerShop GetPlayerShop(PlayerProfile player)
		{
			return HolidayConfig != null ? player.HolidayShop : player.MainShop;
		}

		/// <summary>
		/// Locks the race holds (such as the menu's sequence runner paused) until the menu is back.
		/// </summary>
		public readonly System.Collections.Generic.List<SALocker.LockToken> MainLocks = new System.Collections.Generic.List<SALocker.LockToken>();

		/// <summary>
		/// The holiday's lock held for a holiday race, or null.
		/// </summary>
		public SALocker.LockToken HolidayLock;

		/// <summary>
		/// Releases the locks held for the race once the main menu is back.
		/// </summary>
		public void ReleaseMainLocks()
		{
			foreach (SALocker.LockToken mainLock in MainLocks)
			{
				mainLock.Release();
			}
			MainLocks.Clear();
		}

		public void ReleaseHolidayLock()
		{
			if (HolidayLock != null)
			{
				HolidayLock.Release();
				HolidayLock = null;
			}
		}
	}
}
