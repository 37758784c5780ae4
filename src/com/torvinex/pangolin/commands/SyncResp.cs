using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The server's answer to the first sync after login.
	/// </summary>
	public class SyncResp : ProtoItem
	{
		// The server's copy of the profile, if it has one.
		public UserProfileTO userProfile;
		// The server asks the client to take its profile (an account restore).
		public bool restorePending;
		public bool isLegend;
		public bool isIAPBlocked;
		public LeagueRoomTO leagueRoom;
		// Rewards the server grants, to be claimed.
		public Reward[] rewards = new Reward[0];
	}
}
