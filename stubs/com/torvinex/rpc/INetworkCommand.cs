// Stand-in for the maker's RPC library's INetworkCommand (com.torvinex.rpc): a command that is
// sent to the server through a service.
namespace com.torvinex.rpc
{
	public interface INetworkCommand
	{
	}
}
