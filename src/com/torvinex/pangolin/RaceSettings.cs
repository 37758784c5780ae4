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
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Releases the locks held for the race once the main menu is back.
		/// </summary>
		public void ReleaseMainLocks()
		{
			throw new System.NotImplementedException();
		}

		public void ReleaseHolidayLock()
		{
			throw new System.NotImplementedException();
		}
	}
}
