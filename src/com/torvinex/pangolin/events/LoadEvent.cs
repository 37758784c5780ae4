/*
 * Event payload carrying the PlayerProfile involved in a load.
 */
namespace com.torvinex.pangolin.events
{
	public struct LoadEvent
	{
		public PlayerProfile profile;
	}
}
