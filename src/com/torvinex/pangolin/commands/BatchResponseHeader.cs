using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The game service's batch response header.
	/// </summary>
	public class BatchResponseHeader : ProtoItem
	{
	}
}
