/*
 * Event payload for a skin change, carrying the previous body and the current vehicle profile.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct CurrentVehicleSkinChanged
	{
        public VehicleBodyConfig prevBody;
        public VehicleProfileTO currentVehicle;        
    }
}
