/*
 * Event payload saying whether holiday mode is on or off.
 */
namespace com.torvinex.pangolin.events
{
	public struct SetHolidayMode
	{
		public bool inHolidayMode;
	}
}
