/*
 * Event payload carrying the mission rank template that was completed.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct MissionRankComplete
	{
		public MissionRankTemplate missionRank;
	}
}
