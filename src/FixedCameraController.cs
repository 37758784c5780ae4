using System;
using UnityEngine;

/// <summary>
/// Keeps the race camera in a fixed place over the road.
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
		throw new NotImplementedException();
	}
}
