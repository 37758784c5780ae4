namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// An obstacle on the road.
	/// </summary>
	public class ObstacleTemplate
	{
		public string id;
		/// <summary>
		/// Score for destroying it.
		/// </summary>
		public int pointsValue;
		public float lockOffset;
		public string prefab;
		/// <summary>
		/// Warning shown before the obstacle arrives.
		/// </summary>
		public string foreshadowPrefab;
	}
}
