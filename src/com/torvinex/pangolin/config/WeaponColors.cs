namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Texture paths that colour a weapon.
	/// </summary>
	public class WeaponColors
	{
		public string Livery;
		public string Specular;
	}
}
