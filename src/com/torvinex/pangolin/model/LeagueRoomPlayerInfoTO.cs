using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// What a leaderboard row shows of a player: name, portrait, level and vehicle look.
	/// </summary>
	public class LeagueRoomPlayerInfoTO : ProtoItem
	{
		public string Clide;
		public string Name;
		public string SanitisedName;
		public string ProfileImage;
		public int Level;
		public uint CarLevel;
		public uint BodyId;
		public uint PaintId;
		public LiverySlot LiverySlot;
	}
}
