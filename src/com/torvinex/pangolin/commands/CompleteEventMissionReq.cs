using com.torvinex.pangolin.model;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The event mission that was completed, with the profile attached.
	/// </summary>
	public class CompleteEventMissionReq : ProtoItem
	{
		public string eventId;
		public string missionId;
		public UserProfileTO profile;
	}
}
