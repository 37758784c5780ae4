namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A fill level of the vault at which a dialog is shown.
	/// </summary>
	public class VaultDialogTriggerThreshold
	{
		public float percentThreshold;
	}
}
