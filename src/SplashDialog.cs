/// <summary>
/// The splash screen shown at startup until the main menu is ready.
/// </summary>
public class SplashDialog : BaseDialog
{
}
