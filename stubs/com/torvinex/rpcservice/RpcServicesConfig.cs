// Stand-in for the maker's RPC services' RpcServicesConfig (com.torvinex.rpcservice): how the
// comms run: pausing with the app, mocked or not, and the network settings.
using com.torvinex.network;

namespace com.torvinex.rpcservice
{
	public class RpcServicesConfig
	{
		public bool AutoPauseResume;
		public float DefaultSecondsGivenToPause;
		public bool Mocked;
		public NetworkConfiguration NetConfig;
	}
}
