/*
 * Event payload carrying the mission entry that was completed.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct MissionComplete
	{
		public PlayerMissions.MissionEntry mission;
	}
}
