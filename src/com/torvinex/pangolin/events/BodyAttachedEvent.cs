/*
 * Event payload for attaching a vehicle body, carrying the previous and new body configs, the
 * vehicle template and the profile.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct BodyAttachedEvent
	{
        public VehicleBodyConfig previousBodyConfig;
        public VehicleBodyConfig bodyConfig;
        public VehicleTemplate vehicleTemplate;
        public VehicleProfileTO profileVehicleTo;        
    }
}
