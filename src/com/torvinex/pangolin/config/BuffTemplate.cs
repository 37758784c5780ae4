namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A race buff on a vehicle: invulnerability, a score modifier and the effect shown.
	/// </summary>
	public class BuffTemplate
	{
		public string id;
		public bool invulnerable;
		public BuffLifetimeType lifeTimeType;
		public float scoreModifier;
		/// <summary>
		/// Path of the effect prefab.
		/// </summary>
		public string effect;
	}
}
