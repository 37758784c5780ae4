using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The game service's batch request header.
	/// </summary>
	public class BatchRequestHeader : ProtoItem
	{
	}
}
