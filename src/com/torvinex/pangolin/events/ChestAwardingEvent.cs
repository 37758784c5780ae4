/*
 * Event payload with the chest template, its rewards, and a user-initiated flag.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct ChestAwardingEvent
	{
		public ChestTemplate ChestTemplate;
		public Reward[] Rewards;
		public bool UserInitiated;

	}
}
