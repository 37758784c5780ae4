/*
 * Event payload with the claimed server rewards and a user-initiated flag.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct ServerRewardClaimCompleteEvent
	{
		public Reward[] Rewards;
		public bool UserInitiated;
	}
}
