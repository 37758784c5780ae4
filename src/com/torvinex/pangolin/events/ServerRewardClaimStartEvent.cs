/*
 * Event payload with the server rewards being claimed and a user-initiated flag.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct ServerRewardClaimStartEvent
	{
		public Reward[] Rewards;
		public bool UserInitiated;
	}
}
