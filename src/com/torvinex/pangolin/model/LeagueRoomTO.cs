using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// A league room as the server sends it.
	/// </summary>
	public class LeagueRoomTO : ProtoItem
	{
		public LeagueRoomEntryTO[] Entries = new LeagueRoomEntryTO[0];
	}
}
