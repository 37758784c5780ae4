/*
 * Event payload naming the drone template that was unlocked.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct DroneUnlockedEvent
	{
		public DroneTemplate DroneTemplate;
	}
}
