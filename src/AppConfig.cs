/// <summary>
/// Settings fixed for this build of the app.
/// </summary>
public static class AppConfig
{
	/// <summary>
	/// The login environments and their end points.
	/// </summary>
	public static readonly EnvLogins EnvLogins = new EnvLogins();

	/// <summary>
	/// The login configs are registered when the build settings are first read, so the login and
	/// EnvLogins.Selected() find the environments from the start.
	/// </summary>
	static AppConfig()
	{
		EnvLogins.InitEnvConfigs();
	}

	/// <summary>
	/// This build carries the AppsFlyer attribution SDK; each device may still turn it off
	/// (DeviceSettings.AppsFlyerEnabled).
	/// </summary>
	public static bool APPSFLYERENABLED
	{
		get { return true; }
	}
}
