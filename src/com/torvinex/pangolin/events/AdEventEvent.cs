/*
 * Event payload pairing a video entry with its video event template.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct AdEventEvent
	{
		public VideoEntryTO VideoEntry;
		public VideoEventTemplate VideoEvent;
	}
}
