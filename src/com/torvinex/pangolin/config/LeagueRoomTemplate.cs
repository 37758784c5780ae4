namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A league tier: its room, zones, boss and rewards.
	/// </summary>
	public class LeagueRoomTemplate
	{
		public string id;
		public int Tier;
		public LeagueRoomEntryTemplate[] Entries;
		public Resource[] Rewards;
		public ZoneTemplate[] Zones;
		public VehicleTemplate BossVehicle;
		public long BossScoreToBeat;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string BossPortrait;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string BossName;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string Complete;
	}
}
