/// <summary>
/// The state the UI is in, set by the dialog on top (RootUI.ActiveUIState).
/// </summary>
public enum UIStates
{
	HOME,
	PITSTOP,
	SET_PIECE,
	LEADERBOARD,
	InGame,
}
