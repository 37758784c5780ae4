using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.Model.Profile;

/// <summary>
/// A drone flying with a race vehicle in one of its slots. Pooled by the session.
/// </summary>
public class DroneModel : IPoolableModel, ITeamMember
{
	public readonly Command OnDestroyed = new Command();
	public readonly RoadRunner Runner = new RoadRunner();
	public readonly WeaponSystem Weapons = new WeaponSystem();

	private GameSessionModel gameSession;

	public uint InstanceId { get; set; }
	public DroneController Controller { get; set; }

	public DroneProfileTO Definition { get; private set; }
	public DroneTemplate Template { get; private set; }
	public VehicleModel Parent { get; private set; }
	public int Slot { get; private set; }

	/// <summary>
	/// A drone fights on its vehicle's side.
	/// </summary>
	public Teams Team
	{
		get { return Parent.Team; }
	}

	public void InitModel(DroneProfileTO definition, DroneController controller)
	{
		Definition = definition;
		Controller = controller;
		Template = GameConfigHandler.Instance.Data.GetDroneDatabaseById(definition.Template);
	}

	public void Init(GameSessionModel gameSession, VehicleModel parent, int slot)
	{
		this.gameSession = gameSession;
		Parent = parent;
		Slot = slot;
		Runner.Position = parent.Runner.Position;
		Runner.Distance = parent.Runner.Distance;
		Weapons.Init(gameSession, this, Template.weaponSystem != null ? Template.weaponSystem.weaponHardpoints : null, Runner);
	}

	/// <summary>
	/// The level of the weapon on a hardpoint: hardpoint n fires at the level of the drone's
	/// n-th upgrade option.
	/// </summary>
	public int GetWeaponLevel(int hardpoint)
	{
		var options = Template.upgradeOptions;
		return options != null && hardpoint < options.Length ? Definition.GetUpgradeLevel(options[hardpoint].upgradeType) : 0;
	}

	/// <summary>
	/// Fires every hardpoint whose weapon is ready, with the buffs of the drone's vehicle.
	/// </summary>
	public void TickWeapons(float deltaTime)
	{
		Weapons.Tick(deltaTime);
		var hardpoints = Weapons.Hardpoints;
		for (int i = 0; hardpoints != null && i < hardpoints.Length; i++)
		{
			Weapons.TryShoot(gameSession, hardpoints[i], Weapons.GetWeapon(i, GetWeaponLevel(i)), null, Parent.Buffs, Runner.Distance, Runner.Position);
		}
	}

	public void PoolReset()
	{
		Runner.PoolReset();
		Weapons.PoolReset();
		gameSession = null;
		Controller = null;
		Definition = null;
		Template = null;
		Parent = null;
		Slot = 0;
	}
}
