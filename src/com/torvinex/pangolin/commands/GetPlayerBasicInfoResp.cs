using com.torvinex.pangolin.model;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// What the server knows of each account asked about, in the order asked.
	/// </summary>
	public class GetPlayerBasicInfoResp : ProtoItem
	{
		public PlayerBasicInfoTO[] infos = new PlayerBasicInfoTO[0];
	}
}
