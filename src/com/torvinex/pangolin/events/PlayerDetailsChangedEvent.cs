/*
 * Event payload carrying the PlayerProfile whose details changed.
 */
namespace com.torvinex.pangolin.events
{
	public struct PlayerDetailsChangedEvent
	{
		public PlayerProfile PlayerProfile;
	}
}
