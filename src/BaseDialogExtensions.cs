/// <summary>
/// Null-safe tests of dialogs.
/// </summary>
public static class BaseDialogExtensions
{
	/// <summary>
	/// True while the dialog exists (is not destroyed) and is not closed; false for null.
	/// </summary>
	public static bool IsAliveAndOpen(this BaseDialog dialog)
	{
		return dialog != null && !dialog.IsClosed;
	}
}
