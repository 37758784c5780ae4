namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How the vault prompts the player.
	/// </summary>
	public class VaultTheme
	{
		/// <summary>
		/// Numbers of races after which the vault dialog is shown again.
		/// </summary>
		public long[] repromptAfterNumRaces;
		/// <summary>
		/// Sorted by ascending percentThreshold.
		/// </summary>
		public VaultDialogTriggerThreshold[] thresholdDialogTriggers;
	}
}
