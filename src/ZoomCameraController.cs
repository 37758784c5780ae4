using System;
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

	public ZoomCameraController(GameSessionModel gameSession, Camera camera, float zoom, float duration)
	{
		this.gameSession = gameSession;
		this.camera = camera;
		this.zoom = zoom;
		this.duration = duration;
	}

	public void LateTick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
