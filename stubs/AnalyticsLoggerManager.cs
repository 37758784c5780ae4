// Stand-in for the maker's analytics library's AnalyticsLoggerManager (global): tells the
// analytics loggers who the player is once logged in.
public class AnalyticsLoggerManager
{
	public static readonly AnalyticsLoggerManager instance = new AnalyticsLoggerManager();

	/// <summary>The app version given at the last login.</summary>
	public string AppVersion { get; private set; }

	/// <summary>Passes the player's id on to Analytics and keeps the app version.</summary>
	public void OnLoggedIn(string clide, string appVersion)
	{
		AppVersion = appVersion;
		Analytics.OnLoggedIn(clide);
	}
}
