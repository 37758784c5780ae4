using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The server's answer to starting an event.
	/// </summary>
	public class StartEventResp : ProtoItem
	{
	}
}
