/*
 * Event payload with an updated league room entry and its global index.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct GlobalLeaderboardEntryUpdated
	{
		public int globalIndex;
		public LeagueRoomEntryTO entry;
	}
}
