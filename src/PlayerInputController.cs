using System;

/// <summary>
/// Reads the player's touch input into a road position for the player's vehicle.
/// </summary>
public class PlayerInputController : IInputController
{
	public RoadRunner Runner
	{
		get { throw new NotImplementedException(); }
	}

	public bool Go
	{
		get { throw new NotImplementedException(); }
	}

	public bool UserPause
	{
		get { throw new NotImplementedException(); }
	}

	public void Init(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}

	public void CleanTimescale()
	{
		throw new NotImplementedException();
	}

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}
}
