/*
 * Event payload carrying the league number reached by a promotion.
 */
namespace com.torvinex.pangolin.events
{
	public struct LeaguePromotionEvent
	{
		public int League;
	}
}
