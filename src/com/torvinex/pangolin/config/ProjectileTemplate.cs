namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// What a weapon fires.
	/// </summary>
	public class ProjectileTemplate
	{
		public string prefab;
	}
}
