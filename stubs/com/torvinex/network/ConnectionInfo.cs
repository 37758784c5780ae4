// Stand-in for the maker's network library's ConnectionInfo (com.torvinex.network): what is
// known of a connection.
namespace com.torvinex.network
{
	public class ConnectionInfo
	{
		public NetworkState State { get; set; }
	}
}
