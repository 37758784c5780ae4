using TorviNex.ApeSocial;

/// <summary>
/// The game's handler of the social platform's sign-in events, and the settings it starts the
/// platform with.
/// </summary>
public class PangolinSocial : IApeSocialHandler
{
	public class Config : ApeSocialConfig
	{
	}

	private readonly App app;

	public PangolinSocial(App app)
	{
		this.app = app;
	}
}
