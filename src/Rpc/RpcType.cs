namespace Rpc
{
	/// <summary>
	/// The game service calls a game RPC command can make.
	/// </summary>
	public enum RpcType
	{
		UPDATE_LEAGUE_ROOM,
		UPDATE_AUDIT,
		COMPLETE_EVENT_MISSION
	}
}
