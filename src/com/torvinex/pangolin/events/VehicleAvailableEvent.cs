/*
 * Event payload naming the vehicle template that became available.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct VehicleAvailableEvent
	{
        public VehicleTemplate VehicleTemplate;
    }
}
