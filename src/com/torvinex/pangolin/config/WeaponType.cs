namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// How a weapon delivers its damage.
	/// </summary>
	public enum WeaponType
	{
		laser,
		projectile
	}
}
