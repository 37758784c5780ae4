/*
 * Event payload with the old and new level of a level-up.
 */
namespace com.torvinex.pangolin.events
{
	public struct LevelUpEvent
	{
		public int OldLevel;
		public int NewLevel;
	}
}
