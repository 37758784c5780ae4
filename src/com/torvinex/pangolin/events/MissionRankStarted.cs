/*
 * Event payload carrying the mission rank template that was started.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct MissionRankStarted
	{
		public MissionRankTemplate missionRank;
	}
}
