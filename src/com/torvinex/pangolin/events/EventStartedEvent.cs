/*
 * Event payload carrying the EventEntryTO of an event that started.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct EventStartedEvent
	{
		public EventEntryTO entry;
	}
}
