namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A video advert offer.
	/// </summary>
	public class VideoEventTemplate
	{
		public string id;
		/// <summary>
		/// The moment at which this video event is offered (MenuLoad, RunEnd or Interstitial).
		/// </summary>
		public VideoEventType Trigger;
		/// <summary>
		/// What is offered, copied to the entry: a one-shot or looping video prompt, a
		/// notification, or an interstitial.
		/// </summary>
		public VideoEventType Event;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string Title;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string Content;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string CTAText;
		public string Sprite;
		public string Emote;
		public bool IsInterstitial;
		/// <summary>
		/// In seconds.
		/// </summary>
		public long EventDuration;
		public ChestTemplate Reward;
	}
}
