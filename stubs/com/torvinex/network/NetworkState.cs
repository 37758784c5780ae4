// Stand-in for the maker's network library's NetworkState (com.torvinex.network): the state of
// the connection to the server (DISCONNECTED is the state before any connection).
namespace com.torvinex.network
{
	public enum NetworkState
	{
		DISCONNECTED,
		CONNECTED
	}
}
