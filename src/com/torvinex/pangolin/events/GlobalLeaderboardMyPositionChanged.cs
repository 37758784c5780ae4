/*
 * Event payload with the player's leaderboard position, held as a nullable int.
 */
namespace com.torvinex.pangolin.events
{
	public struct GlobalLeaderboardMyPositionChanged
	{
		public int? position;
	}
}
