using System.Collections.Generic;
using com.torvinex.pangolin.model;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The server's rows of the asked range, and the player's own global index (null when the
	/// player is not on the board).
	/// </summary>
	public class GetGlobalLeaderboardResp : ProtoItem
	{
		public List<LeagueRoomEntryTO> entries;
		public int? myPosition;
	}
}
