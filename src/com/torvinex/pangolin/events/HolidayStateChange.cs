/*
 * Event payload with a holiday config and its old and new HolidayState.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct HolidayStateChange
	{
		public HolidayConfig holiday;
		public HolidayState oldState;
		public HolidayState newState;
	}
}
