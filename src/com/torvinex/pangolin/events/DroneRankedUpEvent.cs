/*
 * Event payload with the ranked-up drone's template and its star count.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct DroneRankedUpEvent
	{
		public DroneTemplate DroneTemplate;
		public int stars;
	}
}
