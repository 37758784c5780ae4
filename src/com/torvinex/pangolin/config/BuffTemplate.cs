namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A race buff on a vehicle: invulnerability, score, cash and XP modifiers and the effect shown.
	/// </summary>
	public class BuffTemplate
	{
		public string id;
		public bool invulnerable;
		public BuffLifetimeType lifeTimeType;
		public float scoreModifier;
		/// <summary>
		/// Multiplies the currency the vehicle collects; 0 leaves it alone.
		/// </summary>
		public float cashModifier;
		/// <summary>
		/// Multiplies the XP the vehicle earns by passing rivals; 0 leaves it alone.
		/// </summary>
		public float xpModifier;
		/// <summary>
		/// Path of the effect prefab.
		/// </summary>
		public string effect;
	}
}
