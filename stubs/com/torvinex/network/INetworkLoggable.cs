// Stand-in for the maker's network library's INetworkLoggable (com.torvinex.network): the
// logger a game gives the network layer in its NetworkConfiguration.
namespace com.torvinex.network
{
	public interface INetworkLoggable
	{
	}
}
