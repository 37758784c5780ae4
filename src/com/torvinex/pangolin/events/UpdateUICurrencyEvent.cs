/*
 * Event payload for a UI currency update: resource type, delta and bonus delta.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct UpdateUICurrencyEvent
	{
		public ResourceType resourceType;
		public int delta;
		public int bonusDelta;
	}
}
