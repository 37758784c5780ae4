/// <summary>
/// The splash screen shown at startup until the main menu is ready.
/// </summary>
public class SplashDialog : BaseDialog
{
	protected override void Start()
	{
		base.Start();
		Logger.LogCh("startup", "Splash shown");
	}

	public override void Close()
	{
		if (!this.IsClosed)
		{
			Logger.LogCh("startup", "Splash closing");
		}
		base.Close();
	}
}
