/*
 * Event payload carrying the EventEntryTO of an event that finished.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct EventFinishedEvent
	{
		public EventEntryTO entry;
	}
}
