/*
 * Event payload carrying the EventEntryTO of an event that was hidden.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct EventHiddenEvent
	{
		public EventEntryTO entry;
	}
}
