using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The event mission that started.
	/// </summary>
	public class StartEventMissionReq : ProtoItem
	{
		public string eventId;
		public string missionId;
	}
}
