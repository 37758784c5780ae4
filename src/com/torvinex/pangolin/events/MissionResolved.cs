/*
 * Event payload carrying the mission entry that was resolved.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct MissionResolved
	{
		public PlayerMissions.MissionEntry mission;
	}
}
