/*
 * Event payload with the upgraded drone template and the upgrade type.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct DroneUpgraded
	{
        public DroneTemplate template;
        public UpgradeType type;
    }
}
