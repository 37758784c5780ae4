using UnityEngine;

/// <summary>
/// Keeps the race camera in a fixed place over the road: centred across it, looking at the
/// stretch ahead of the player.
/// </summary>
public class FixedCameraController : ICameraController
{
	private readonly GameSessionModel gameSession;
	private readonly Camera camera;

	public FixedCameraController(GameSessionModel gameSession, Camera camera)
	{
		this.gameSession = gameSession;
		this.camera = camera;
	}

	public void LateTick(float deltaTime)
	{
		if (camera == null)
		{
			return;
		}
		var position = camera.transform.position;
		camera.transform.position = new Vector3(0f, position.y, WorldBuilderStrategy.RoadLength * 0.5f);
	}
}
