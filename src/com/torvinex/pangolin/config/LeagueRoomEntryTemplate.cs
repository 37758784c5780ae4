namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A position in a league room.
	/// </summary>
	public class LeagueRoomEntryTemplate
	{
		/// <summary>
		/// Score multiplier of the position.
		/// </summary>
		public float multiplier;
	}
}
