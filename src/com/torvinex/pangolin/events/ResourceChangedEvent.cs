/*
 * Event payload with the resource type, new value, delta and reward terminal.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct ResourceChangedEvent
	{
		public ResourceType type;
		public int newValue;
		public int delta;
		public RewardTerminal terminal;
	}
}
