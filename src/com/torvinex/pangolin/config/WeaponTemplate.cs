namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A weapon: its shots, ammunition, timing and look.
	/// </summary>
	public class WeaponTemplate
	{
		public string id;
		public WeaponType type;
		/// <summary>
		/// Shots before a reload; 0 means no reloading.
		/// </summary>
		public int ammoCount;
		/// <summary>
		/// Shots per volley.
		/// </summary>
		public int numShots;
		public float rateOfFire;
		/// <summary>
		/// Health taken by each shot that hits.
		/// </summary>
		public int damage;
		public float shotSpacing;
		/// <summary>
		/// In seconds.
		/// </summary>
		public float reloadTime;
		public ProjectileTemplate projectile;
		public string prefab;
		public WeaponColors Colors;
	}
}
