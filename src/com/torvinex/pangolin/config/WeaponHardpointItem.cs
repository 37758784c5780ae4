namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// One weapon mount on a vehicle or drone: when it starts firing, how it aims, where its shots
	/// leave from, and the weapon it carries at each upgrade level.
	/// </summary>
	public class WeaponHardpointItem
	{
		/// <summary>
		/// The weapon carried at each upgrade level, lowest first.
		/// </summary>
		public class WeaponProgression
		{
			public WeaponLevel[] weaponLevels = new WeaponLevel[0];
		}

		public class WeaponLevel
		{
			public WeaponTemplate weapon;
		}

		/// <summary>
		/// Seconds before the first shot.
		/// </summary>
		public float launchDelay;
		public LaunchType launchType;
		public TargetType targetType;
		public float targetMultiplier;
		public float targetOffset;
		public float positionOffset;
		public float distanceOffset;

		/// <summary>
		/// Degrees from straight ahead.
		/// </summary>
		public float aimAngle;
		public WeaponProgression weaponProgression;
	}
}
