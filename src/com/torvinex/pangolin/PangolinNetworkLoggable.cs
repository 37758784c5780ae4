using com.torvinex.network;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// The game's logger for the network connection.
	/// </summary>
	public class PangolinNetworkLoggable : INetworkLoggable
	{
		public PangolinNetworkLoggable()
		{
		}
	}
}
