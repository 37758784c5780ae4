using UnityEngine;

/// <summary>
/// Zooms the race camera out by a factor over a time, as a stage ends.
/// </summary>
public class ZoomCameraController : ICameraController
{
	private readonly GameSessionModel gameSession;
	private readonly Camera camera;
	private readonly float zoom;
	private readonly float duration;
	private readonly float startSize;
	private float elapsed;

	public ZoomCameraController(GameSessionModel gameSession, Camera camera, float zoom, float duration)
	{
		this.gameSession = gameSession;
		this.camera = camera;
		this.zoom = zoom;
		this.duration = duration;
		this.startSize = camera != null ? camera.orthographicSize : 0f;
	}

	public void LateTick(float deltaTime)
	{
		if (camera == null)
		{
			return;
		}
		elapsed += deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		camera.orthographicSize = Mathf.Lerp(startSize, startSize * zoom, t);
	}
}
