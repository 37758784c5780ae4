/*
 * Event payload naming the vehicle body config that was unlocked.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct BodyUnlockedEvent
	{
        public VehicleBodyConfig bodyConfig;
    }
}
