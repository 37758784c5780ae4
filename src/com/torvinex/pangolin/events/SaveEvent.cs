/*
 * Event payload carrying the IPlayerProfile involved in a save.
 */
namespace com.torvinex.pangolin.events
{
	public struct SaveEvent
	{
		public IPlayerProfile profile;

	}
}
