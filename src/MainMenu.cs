/// <summary>
/// The main menu ("UIPrefabs/MainMenu"), the dialog at the bottom of the stack between races.
/// </summary>
public class MainMenu : BaseDialog
{
}
