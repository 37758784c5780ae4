using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The game service's request header.
	/// </summary>
	public class RequestHeader : ProtoItem
	{
	}
}
