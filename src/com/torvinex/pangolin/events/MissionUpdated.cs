/*
 * Event payload carrying the mission entry that was updated.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct MissionUpdated
	{
		public PlayerMissions.MissionEntry mission;
	}
}
