/// <summary>
/// Flies a drone beside its vehicle and fires its weapons. Pooled by the session.
/// </summary>
public class DroneController : IController, IPoolableModel
{
	private GameSessionModel gameSession;
	private DroneModel drone;

	public void Init(GameSessionModel gameSession, DroneModel drone)
	{
		this.gameSession = gameSession;
		this.drone = drone;
		Follow();
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		if (!drone.Parent.Health.IsAlive)
		{
			return;
		}

		Follow();
		if (gameSession.State == GameSessionModel.GameState.Playing)
		{
			drone.TickWeapons(deltaTime);
		}
	}

	/// <summary>
	/// Keeps level with the vehicle, a lane to its side: even slots to the left, odd slots to
	/// the right, each further pair a lane further out.
	/// </summary>
	private void Follow()
	{
		var parent = drone.Parent.Runner;
		float side = drone.Slot % 2 == 0 ? -1f : 1f;
		drone.Runner.Position = parent.Position + side * WorldBuilderStrategy.LaneWidth * (drone.Slot / 2 + 1);
		drone.Runner.Distance = parent.Distance;
	}

	/// <summary>
	/// A drone never leaves on its own: the session destroys it with its vehicle.
	/// </summary>
	public bool TryDestroy(float deltaTime)
	{
		return false;
	}

	public void CleanUp()
	{
		gameSession = null;
		drone = null;
	}

	public void PoolReset()
	{
		CleanUp();
	}
}
