using System;

/// <summary>
/// Moves a shot along its direction until it hits or leaves the road. Pooled by the session.
/// </summary>
public class ProjectileController : IController, IPoolableModel
{
	/// <summary>
	/// Takes the player's input controller; the session calls it before Init.
	/// </summary>
	public void InitModel(IInputController inputController)
	{
		throw new NotImplementedException();
	}

	public void Init(GameSessionModel gameSession, ProjectileModel projectile)
	{
		throw new NotImplementedException();
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		throw new NotImplementedException();
	}

	public bool TryDestroy(float deltaTime)
	{
		throw new NotImplementedException();
	}

	public void CleanUp()
	{
		throw new NotImplementedException();
	}

	public void PoolReset()
	{
		throw new NotImplementedException();
	}
}
