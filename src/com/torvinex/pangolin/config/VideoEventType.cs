namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A moment at which a video ad may be offered.
	/// </summary>
	public enum VideoEventType
	{
		Interstitial,
		MenuLoad,
		Notification,
		RunEnd,
		VideoLoop,
		VideoOneShot
	}
}
