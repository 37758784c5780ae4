using com.torvinex.pangolin.model;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Asks for the league room of a tier, optionally with the profile attached.
	/// </summary>
	public class UpdateLeagueRoomReq : ProtoItem
	{
		public string tierId;
		public UserProfileTO profile;
	}
}
