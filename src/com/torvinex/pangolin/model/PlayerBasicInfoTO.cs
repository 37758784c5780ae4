using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// What the server tells of another player's account: its player's name, and the times (unix
	/// milliseconds) the account was moved by a recovery.
	/// </summary>
	public class PlayerBasicInfoTO : ProtoItem
	{
		public string name;
		public long[] migrations = new long[0];
	}
}
