using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The recovery code to trade for its account's cinta.
	/// </summary>
	public class RecoverLoginReq : ProtoItem
	{
		public string recoveryCode;
	}
}
