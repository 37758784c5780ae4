using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The game service's response header.
	/// </summary>
	public class ResponseHeader : ProtoItem
	{
	}
}
