/*
 * Event payload with the game session and its old and new game states.
 */
namespace com.torvinex.pangolin.events
{
	public struct GameStateChange
	{
		public GameSessionModel gameSessionModel;
		public GameSessionModel.GameState oldState;
		public GameSessionModel.GameState newState;
	}
}
