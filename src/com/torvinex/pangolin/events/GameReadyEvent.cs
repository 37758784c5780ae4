/*
 * Event payload handing out the GameSessionModel once the game is ready.
 */
namespace com.torvinex.pangolin.events
{
	public struct GameReadyEvent
	{
		public GameSessionModel gameSessionModel;
	}
}
