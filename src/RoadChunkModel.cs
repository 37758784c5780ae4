using com.torvinex.pangolin.config;

/// <summary>
/// A stretch of road, or an overlay on it, placed at a distance. Pooled by the session.
/// </summary>
public class RoadChunkModel : IPoolableModel
{
	public readonly RoadRunner Runner = new RoadRunner();

	public uint InstanceId { get; set; }
	public ZoneTemplate Zone { get; set; }
	public RoadChunkTemplate Template { get; set; }
	public bool IsTransition { get; set; }

	public void Init(GameSessionModel gameSession)
	{
	}

	public void PoolReset()
	{
		Runner.PoolReset();
		Zone = null;
		Template = null;
		IsTransition = false;
	}
}
