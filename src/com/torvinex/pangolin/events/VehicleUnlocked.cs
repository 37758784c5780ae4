/*
 * Event payload naming the vehicle template that was unlocked.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct VehicleUnlocked
	{
        public VehicleTemplate template;
    }
}
