// Stand-in for the maker's network library's connection to the server (com.torvinex.network).
namespace com.torvinex.network
{
	public class NetworkConnection
	{
		public ConnectionInfo ConnectionInfo { get; } = new ConnectionInfo();
	}
}
