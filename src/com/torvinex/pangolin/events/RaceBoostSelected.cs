/*
 * Event payload with a race boost template and whether it is selected.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct RaceBoostSelected
	{
		public RaceBoostTemplate template;
		public bool isSelected;
	}
}
