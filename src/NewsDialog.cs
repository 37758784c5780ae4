using System;

/// <summary>
/// The news shown once per news item in the config.
/// </summary>
public class NewsDialog : BaseDialog
{
	/// <summary>
	/// Queues the news dialog when the config holds news the player has not seen.
	/// </summary>
	public static void Check()
	{
		throw new NotImplementedException();
	}
}
