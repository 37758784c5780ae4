using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The accounts (server clides) asked about.
	/// </summary>
	public class GetPlayerBasicInfoReq : ProtoItem
	{
		public string[] clides = new string[0];
	}
}
