using System.Collections.Generic;

/// <summary>
/// Shows the player's level-ups, taken from LevelEventQueue (one dialog can show several).
/// </summary>
public class LevelUpDialog : BaseDialog
{
	/// <summary>
	/// One level-up, from one level to the next.
	/// </summary>
	public class LevelEvent
	{
		public int FromLevel;
		public int ToLevel;
	}

	/// <summary>
	/// The level-ups not shown yet.
	/// </summary>
	public static readonly Queue<LevelEvent> LevelEventQueue = new Queue<LevelEvent>();
}
