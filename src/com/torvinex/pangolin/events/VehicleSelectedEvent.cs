/*
 * Event payload carrying the vehicle profile that was selected.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct VehicleSelectedEvent
	{
        public VehicleProfileTO vehicle;
    }
}
