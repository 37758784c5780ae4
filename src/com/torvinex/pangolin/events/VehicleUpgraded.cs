/*
 * Event payload with the upgraded vehicle template and the upgrade type.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct VehicleUpgraded
	{
        public VehicleTemplate template;
        public UpgradeType type;
    }
}
