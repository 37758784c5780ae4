namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A zone of the road: its chunks, its enemies and how its difficulty grows.
	/// </summary>
	public class ZoneTemplate
	{
		public string id;
		public ZoneFaunaTemplate Fauna;
		public RoadChunkTemplate startChunk;
		public RoadChunkTemplate endChunk;
		public RoadChunkTemplate transitionChunk;
		public RoadChunkTemplate[] chunks;
		public RoadChunkTemplate[] overlays;
		public bool specialZone;
		public DifficultyType enemyDifficulty;
		/// <summary>
		/// Base of the exponential enemy power growth.
		/// </summary>
		public float enemyDifficultyFactor;
		/// <summary>
		/// Enemy power multiplier when enemyDifficulty is Fixed.
		/// </summary>
		public float enemyDifficultyFixed;
		public DifficultyType speedDifficulty;
		public float speedDifficultyIncreaseFactor;
		/// <summary>
		/// Speed multiplier when speedDifficulty is Fixed.
		/// </summary>
		public float speedDifficultyFixed;
	}
}
