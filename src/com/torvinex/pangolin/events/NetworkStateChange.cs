/*
 * Event payload with the NetworkManager and its previous and new network states.
 */
using com.torvinex.pangolin.network;

namespace com.torvinex.pangolin.events
{
	public struct NetworkStateChange
	{
		public NetworkManager networkManager;
		public NetworkManager.NetworkState previousState;
		public NetworkManager.NetworkState newState;
	}
}
