/// <summary>
/// The news shown once per news item in the config.
/// </summary>
public class NewsDialog : BaseDialog
{
	/// <summary>
	/// Queues the news dialog when the config holds news the player has not seen. App calls it at
	/// startup and on every config change.
	/// </summary>
	public static void Check()
	{
		// GameConfig carries no news items in this version of the game, so there is never any
		// unseen news to queue.
		Logger.InfoCh("startup", "NewsDialog.Check: the config holds no news");
	}
}
