using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// What the server tells of another player's account; migrations holds the times (unix
	/// milliseconds) the account was moved by a recovery.
	/// </summary>
	public class PlayerBasicInfoTO : ProtoItem
	{
		public long[] migrations = new long[0];
	}
}
