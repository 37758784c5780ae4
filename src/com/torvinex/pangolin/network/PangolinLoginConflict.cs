using com.torvinex.pangolin.model;
using com.torvinex.rpc.userservice;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// An account that the current login could also belong to: how it logs in and what the server
	/// knows of it.
	/// </summary>
	public class PangolinLoginConflict
	{
		public LoginBy loginBy;
		// The account's server id.
		public string clide;
		public PlayerBasicInfoTO playerBasicInfo;
	}
}
