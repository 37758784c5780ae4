/*
 * Event payload carrying the EventEntryTO of an event that was shown.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct EventShownEvent
	{
		public EventEntryTO entry;
	}
}
