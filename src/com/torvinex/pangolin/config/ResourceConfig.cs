namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How a resource is shown.
	/// </summary>
	public class ResourceConfig
	{
		public ResourceType resource;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string icon;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string blurredIcon;
	}
}
