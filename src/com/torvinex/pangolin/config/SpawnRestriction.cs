namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Conditions under which a vehicle, pickup or obstacle may spawn. A value of 0, false or null puts
	/// no condition.
	/// </summary>
	public class SpawnRestriction
	{
		/// <summary>
		/// Spawns only while one of these missions is active and not complete.
		/// </summary>
		public MissionTemplate[] activeMissions;
		/// <summary>
		/// Spawns only while this event is active.
		/// </summary>
		public EventTemplate activeEvent;
		/// <summary>
		/// Spawns only while an event mission is active.
		/// </summary>
		public bool anyEventMission;
		public int playerLevel;
		/// <summary>
		/// Spawns only with a player vehicle of about this level (within half a level).
		/// </summary>
		public float playerVehicleLevel;
		public bool playerUpgradeUnlocked;
		public int playerUpgradeLevel;
		public bool playerVehicleUpgradeUnlocked;
		public int playerVehicleUpgradeLevel;
		public int dronesUnlocked;
		public int transformationsUnlocked;
		public long statAmount;
		/// <summary>
		/// Spawns only if this buff was active when the race began.
		/// </summary>
		public PlayerBuffTemplate activePlayerBuff;
		/// <summary>
		/// Spawns only if a buff with this tag was active when the race began.
		/// </summary>
		public Tag activePlayerBuffTag;
		public string maxActiveVehicleTemplate_id;
		/// <summary>
		/// The vehicle named by maxActiveVehicleTemplate_id.
		/// </summary>
		public VehicleTemplate maxActiveVehicleTemplate;
		/// <summary>
		/// Most vehicles of maxActiveVehicleTemplate active at once.
		/// </summary>
		public int maxActiveVehicle;

		/// <summary>
		/// The upgrade types and the stat hold 1000 (GameSessionModel.InvalidId) when no type is set.
		/// </summary>
		public UpgradeType playerUpgradeType = (UpgradeType)1000;
		public UpgradeType playerVehicleUpgradeType = (UpgradeType)1000;
		public StatType statType = (StatType)1000;
	}
}
