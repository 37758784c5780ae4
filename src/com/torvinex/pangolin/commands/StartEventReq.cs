using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The event to start.
	/// </summary>
	public class StartEventReq : ProtoItem
	{
		public string eventId;
	}
}
