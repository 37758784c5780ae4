namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A race buff on a vehicle: invulnerability, score and cash modifiers and the effect shown.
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
		/// Path of the effect prefab.
		/// </summary>
		public string effect;
	}
}
