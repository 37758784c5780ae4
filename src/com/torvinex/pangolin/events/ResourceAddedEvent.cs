/*
 * Event payload with the resource type, the amount added and the reward terminal.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct ResourceAddedEvent
	{
		public ResourceType type;
		public int delta;
		public RewardTerminal terminal;
	}
}
