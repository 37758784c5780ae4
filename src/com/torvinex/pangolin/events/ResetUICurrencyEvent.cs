namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// Asks the currency display to reread every total from the profile.
	/// </summary>
	public struct ResetUICurrencyEvent
	{
	}
}
