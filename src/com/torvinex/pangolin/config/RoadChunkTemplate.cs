namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A piece of road that the world is built from.
	/// </summary>
	public class RoadChunkTemplate
	{
		public float position;
		public string prefab;
	}
}
