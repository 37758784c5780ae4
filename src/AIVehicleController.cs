using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// Drives an enemy vehicle in a race: it moves along the road at its own speed, fires at the
/// player, and leaves the road when it is destroyed or has been passed; the boss is never passed.
/// Pooled by the session.
/// </summary>
public class AIVehicleController : IVehicleController, IPoolableModel
{
	private GameSessionModel gameSession;
	private VehicleModel vehicle;

	public void Init(GameSessionModel gameSession, VehicleModel vehicle)
	{
		this.gameSession = gameSession;
		this.vehicle = vehicle;
		vehicle.Weapons.OnLaserBeamFired.AddListener(LaserBeamFired);
	}

	/// <summary>
	/// A beam hits the first vehicle of the other side in its lane ahead of it.
	/// </summary>
	private void LaserBeamFired(WeaponSystem.LaserBeamShot shot)
	{
		var target = gameSession.ActiveVehicle;
		if (target == null || !target.Health.IsAlive || target.Team == vehicle.Team)
		{
			return;
		}
		var toTarget = target.Runner.Location - shot.LaunchPosition;
		if (Vector2.Dot(toTarget, shot.LaunchVector) <= 0f)
		{
			return;
		}
		var across = toTarget - shot.LaunchVector.normalized * Vector2.Dot(toTarget, shot.LaunchVector.normalized);
		if (across.magnitude < WorldBuilderStrategy.HitHalfWidth)
		{
			target.OnCollision(shot);
		}
	}

	public void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point)
	{
		gameSession.CollisionVehicleHitsVehicle(vehicle, otherVehicle, point);
	}

	public void HandleCollision(ICollidable other)
	{
		var projectile = other as ProjectileModel;
		if (projectile == null || !vehicle.Health.IsAlive)
		{
			return;
		}

		vehicle.Health.Damage(projectile.Damage, projectile.GetDamageSource());
		if (!vehicle.Health.IsAlive && projectile.Team == Teams.Friendly)
		{
			gameSession.Player.Stats.Add(StatType.Kills, 1);
		}
	}

	public void HandleDodge(IDodgeable other, Vector3 position)
	{
	}

	public uint InstanceId { get; set; }

	public void Tick(float deltaTime)
	{
		if (!vehicle.Health.IsAlive)
		{
			return;
		}

		float environmentSpeed = gameSession.WorldBuilderStrategy.GetEnvironmentSpeed();
		vehicle.Runner.Distance += (vehicle.FinalMoveSpeed - environmentSpeed) * deltaTime;
		// The boss keeps its distance ahead of the player once it has come in.
		if (vehicle == gameSession.BossVehicle)
		{
			vehicle.Runner.Distance = Mathf.Max(vehicle.Runner.Distance, AIVehicleSpawnStrategy.BossDistance);
		}

		if (vehicle.Runner.Distance >= 0f && vehicle.Runner.Distance <= WorldBuilderStrategy.RoadLength)
		{
			vehicle.TickWeapons(deltaTime);
		}
	}

	/// <summary>
	/// A destroyed vehicle, or one left behind the player, leaves the race.
	/// </summary>
	public bool TryDestroy(float deltaTime)
	{
		if (!vehicle.Health.IsAlive || vehicle.Runner.Distance < -WorldBuilderStrategy.OffRoadMargin)
		{
			gameSession.DestroyVehicleModel(vehicle);
			return true;
		}
		return false;
	}

	public void CleanUp()
	{
		gameSession = null;
		vehicle = null;
	}

	public void PoolReset()
	{
		CleanUp();
	}
}
