namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How the resources are shown.
	/// </summary>
	public class ResourcesConfig
	{
		public ResourceConfig[] resources;
	}
}
