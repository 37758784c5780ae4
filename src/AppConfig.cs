using System;

/// <summary>
/// Settings fixed for this build of the app.
/// </summary>
public static class AppConfig
{
	/// <summary>
	/// The login environments and their end points.
	/// </summary>
	public static readonly EnvLogins EnvLogins = new EnvLogins();

	public static bool APPSFLYERENABLED
	{
		get { throw new NotImplementedException(); }
	}
}
