// Stand-in for the AppsFlyer integration's starter AppsFlyerUtils (global): the SDK is not here, so
// starting it is only recorded in the log.
public static class AppsFlyerUtils
{
	public static void Start()
	{
		Logger.InfoCh("AppsFlyer", "started (stand-in: nothing is sent)");
	}
}
