/*
 * Event payload with the resource type, the value it was set to, and the terminal.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct ResourceSetEvent
	{
		public ResourceType type;
		public int newValue;
		public RewardTerminal terminal;
	}
}
