/// <summary>
/// The main menu ("UIPrefabs/MainMenu"), the dialog at the bottom of the stack between races.
/// </summary>
public class MainMenu : BaseDialog
{
	public override void Init(RootUI rootUI)
	{
		base.Init(rootUI);
		Logger.LogCh("startup", "Main menu opened");
	}
}
