/*
 * Runs the guns on a vehicle's hardpoints. Init gives each hardpoint a WeaponState. Each Tick
 * re-aims every hardpoint and counts its shot timer down. TryShoot fires a volley once that timer
 * is negative, then sets the next wait from the fire rate, ammo and reload time. Projectiles are
 * created through the session, while laser shots are raised through OnLaserBeamFired on one shared
 * object.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.Util;
using pangolin;
using pangolin.Utility;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

#pragma warning disable 649

public class WeaponSystem : ITickable, ITeamMember
{
    /// <summary>
    /// AmmoCount is -1 until the first volley loads it from the weapon. RandomNumber lies in [-1,
    /// 1] and sets the aim spread until it is rerolled after each volley.
    /// </summary>
    public class WeaponState
    {
        public Vector2 AimDirection;
        public float NextShootTime;
        public int AmmoCount;
        public float RandomNumber;
    }

    public class LaserBeamShot : ICollidable, IIdentifiable
    {
        public uint InstanceId { get; set; }

        public WeaponTemplate WeaponTemplate;
        public WeaponHardpointItem WeaponHardPoint;
        public Buffable WeaponBuffs;
        public Vector2 LaunchPosition;
        public Vector2 LaunchVector;

        public void OnCollision(ICollidable collider)
        {
        }

        public DamageSource GetDamageSource()
        {
            // A shot with no template reports a null id.
            return new DamageSource
            {
                id = WeaponTemplate != null ? WeaponTemplate.id : null,
                type = "laser"
            };
        }

        public void PoolReset()
        {
            WeaponTemplate = null;
            WeaponHardPoint = null;
            WeaponBuffs = null;
            LaunchPosition = new Vector2(0, 0);
            LaunchVector = new Vector2(0, 0);
        }
    }

    public GameSessionModel GameSession;
    public WeaponHardpointItem[] Hardpoints;
    public readonly Dictionary<WeaponHardpointItem, WeaponState> WeaponStateMap = new Dictionary<WeaponHardpointItem, WeaponState>(); /// State of each weapon hardpoint

    /// <summary>
    /// One shot object is shared by every WeaponSystem, and each laser shot overwrites it.
    /// OnLaserBeamFired listeners must copy what they need before the next shot. PoolReset does not
    /// clear InstanceId, so ids keep rising.
    /// </summary>
    private static LaserBeamShot tempLaserBeamShot = new LaserBeamShot();

    public readonly Command<LaserBeamShot> OnLaserBeamFired = new Command<LaserBeamShot>();
    public readonly Command<WeaponHardpointItem> OnHardpointFired = new Command<WeaponHardpointItem>();

    public Teams Team
    {
        get{  return TeamMember.Team; }
    }

    /// <summary>
    /// Team reads through this member, so Team is unavailable between PoolReset and Init.
    /// </summary>
    private ITeamMember TeamMember;

    public RoadRunner Runner;

    /// <summary>
    /// Clearing WeaponStateMap matters because Init only adds missing hardpoints, which would
    /// otherwise keep their old timers and ammo. Hardpoints is replaced by the next Init.
    /// </summary>
    public void PoolReset()
    {
        OnLaserBeamFired.ClearListeners();
        GameSession = null;
        TeamMember = null;
        Runner = null;
        WeaponStateMap.Clear();
        OnHardpointFired.ClearListeners();
    }

    public void Init(GameSessionModel gameSession, ITeamMember team, WeaponHardpointItem[] hardpoints, RoadRunner source)
    {
        GameSession = gameSession;
        Hardpoints = hardpoints;
        Runner = source;
        TeamMember = team;

        // Initialise data for each weapon
        if (Hardpoints != null)
        {
            foreach (var hardpoint in Hardpoints)
            {
                // Calling Init again without PoolReset leaves an existing hardpoint's timer and
                // ammo as they were.
                if(!WeaponStateMap.ContainsKey(hardpoint))
                {
                    WeaponStateMap.Add(hardpoint, new WeaponState
                    {
                        NextShootTime = hardpoint.launchDelay,
                        AmmoCount = -1,
                        RandomNumber = Random.Range(-1f, 1f)
                    });
                }
            }
        }
    }

    public void Tick(float deltaTime)
    {
        foreach (var state in WeaponStateMap)
        {
            state.Value.AimDirection = GetLaunchDirection(state.Key); /// Updated each tick
            // The timer keeps falling below zero until TryShoot fires and sets it again.
            state.Value.NextShootTime -= deltaTime;
        }
    }

    private Vector2 GetLaunchDirection(WeaponHardpointItem hardPoint)
    {
        switch (hardPoint.launchType)
        {
            case LaunchType.Targetted:
                if (GameSession != null)
                {
                    // Find closest target
                    float minDist = float.MaxValue;
                    VehicleModel target = null;
                    Vector2 position = Runner.Location;
                    // Picks the nearest vehicle on another team by squared distance.
                    foreach (var v in GameSession.Vehicles)
                    {
                        if (v.Team == Team)
                            continue;

                        var vector = v.Runner.Location - position;
                        if (vector.sqrMagnitude < minDist)
                        {
                            minDist = vector.sqrMagnitude;
                            target = v;
                        }
                    }

                    if (target != null)
                    {
                        var targetPosition = target.Runner.Location;
                        if (target.Team == Teams.Enemy)
                        {
                            // Shoot in front of player
                            targetPosition -= Vector2.up * target.Template.speed * 0.5f;
                        }
                        else
                        {
                            // Apply some random offset to target
                            targetPosition.x += WeaponStateMap[hardPoint].RandomNumber * 935f * 0.5f * (hardPoint.targetMultiplier - 1f);
                            // With a targetMultiplier of 1 the random term is zero, so there is no
                            // sideways spread.
                            targetPosition.y += hardPoint.targetOffset;
                        }

                        // The hardpoint's position and distance offsets are taken from the origin,
                        // so the direction starts at the gun.
                        Vector2 vector = (targetPosition - position - new Vector2(hardPoint.positionOffset, hardPoint.distanceOffset)).normalized;

                        return new Vector2(vector.x, vector.y);
                    }
                }
                // If no target is found, this falls through to the default aim angle below.
                break;
            case LaunchType.Vectored:
                var launchAngle = hardPoint.aimAngle;
                if (GameSession != null)
                    launchAngle += WeaponStateMap[hardPoint].RandomNumber * (hardPoint.targetMultiplier - 1f) * 90f;
                // The angle is negated, so a positive angle turns the direction clockwise. Hero
                // guns start from up and all others from down.
                return Quaternion.Euler(0f, 0f, -launchAngle) * (Team == Teams.Hero ? Vector3.up : -Vector3.up);
            case LaunchType.RandomPosition:
                if (GameSession != null)
                {
                    var vector = new Vector2(WeaponStateMap[hardPoint].RandomNumber * 935f * 0.5f * hardPoint.targetMultiplier, hardPoint.targetOffset).normalized;
                    return new Vector2(vector.x, vector.y);
                }
                break;
            case LaunchType.PlayerPixelated:
                if (GameSession != null)
                {
                    var playerInput = GameSession.InputController;
                    // Aims from the lateral position of the input controller's runner, not from
                    // this system's runner.
                    var vector = new Vector2((playerInput.Runner.Location.x) * hardPoint.targetMultiplier, hardPoint.targetOffset).normalized;
                    return new Vector2(vector.x, vector.y);
                }
                break;
            case LaunchType.SinusoidalVectored:
                if (GameSession != null)
                {
                    // Reuses the variable declared in the Vectored case. The angle swings between
                    // plus and minus aimAngle as Time.time advances.
                    launchAngle = Mathf.Sin(Time.time) * hardPoint.aimAngle;
                    return Quaternion.Euler(0f, 0f, -launchAngle) * (Team == Teams.Hero ? Vector3.up : -Vector3.up);
                }
                break;
        }
        // Default to the hardpoint's aim angle
        return Quaternion.Euler(0f, 0f, -(hardPoint.aimAngle)) * (Team == Teams.Hero ? Vector3.up : -Vector3.up);
    }

    /// Lookup hardPoint in list of weapon hardpoints and get its weapon for the given level
    public WeaponTemplate GetWeapon(int hardPoint, int level)
    {
        // Check for custom weapon level data or default to weapon level templates
        if (Hardpoints != null 
         && Hardpoints.Length > 0 
         && Hardpoints.Length > hardPoint 
         && Hardpoints[hardPoint].weaponProgression != null 
         && Hardpoints[hardPoint].weaponProgression.weaponLevels.Length > 0)
        {
            var gun = Hardpoints[hardPoint];

            if (gun == null || gun.weaponProgression == null)
                return null;

            // Clamp the level to the available weapon levels
            var weaponLevel = Mathf.Clamp(level, 0, gun.weaponProgression.weaponLevels.Length-1);
            var weaponByLevel = gun.weaponProgression.weaponLevels[weaponLevel].weapon;
            return weaponByLevel;

        }

        // Also reached when the index is not below the hardpoint count or the hardpoint has no
        // progression levels.
        return null;
    }

    /// Conditions for spawning a supported projectile
    public virtual void TryShoot(
        GameSessionModel gameSession, 
        WeaponHardpointItem hardPoint,
        WeaponTemplate weapon, 
        WeaponSystemHardpointOverride hardpointOverride,
        Buffable buffs,
        float distance, 
        float position)
    {
        if (weapon == null)
            return;

        // Throws if Init never registered this hardpoint.
        var state = WeaponStateMap[hardPoint];

        if (state.NextShootTime < 0)
        {
            // Setup initial ammo count
            if (state.AmmoCount == -1)
            {
                state.AmmoCount = weapon.ammoCount;
            }

            // Example: numShots 3, ShotCountModifier 1.5 and ExtraShots 1 give (int)4.5 + 1 = 5
            // shots. Without buffs the weapon's own count is used.
            var numShots = (int)(weapon.numShots * (buffs != null ? buffs.ShotCountModifier : 1)) + (buffs != null ? buffs.ExtraShots : 0);
            var fireRate = weapon.rateOfFire * (buffs != null ? buffs.FireRateModifier : 1);
            var dir = state.AimDirection;
            var perp = new Vector2(dir.y, -dir.x);

            var launchOffset = (Vector2)VehicleUtil.GetHardpointOffset(hardPoint, hardpointOverride);

            // The volley is centred on the launch point. perp is dir turned a quarter clockwise,
            // and the first shot starts (numShots - 1) × shotSpacing / 2 back along it. Five shots
            // with a spacing of 10 land at -20, -10, 0, 10 and 20.
            var launchPos = new Vector2(position, distance) + launchOffset - perp * ((numShots - 1) * weapon.shotSpacing * 0.5f);

            for (int i = 0; i < numShots; i++)
            {
                if (weapon.type == WeaponType.projectile)
                {
                    // Projectiles receive the current RandomNumber before it is rerolled at the
                    // end of the volley.
                    gameSession.CreateProjectileModel(this, weapon, buffs, launchPos.x, launchPos.y, state.AimDirection, state.RandomNumber, hardPoint.targetType);
                }
                else if (weapon.type == WeaponType.laser)
                {
                    tempLaserBeamShot.InstanceId++;
                    tempLaserBeamShot.WeaponHardPoint = hardPoint;
                    tempLaserBeamShot.WeaponTemplate = weapon;
                    tempLaserBeamShot.WeaponBuffs = buffs;
                    tempLaserBeamShot.LaunchPosition = new Vector2(launchPos.x, launchPos.y);
                    tempLaserBeamShot.LaunchVector = state.AimDirection;
                    OnLaserBeamFired.Fire(tempLaserBeamShot);
                }

                launchPos += weapon.shotSpacing * perp;
            }

            // Only Hero volleys count toward ShotsFired, which grows by the number of shots in
            // each volley.
            if (TeamMember.Team == Teams.Hero)
            {
                gameSession.Player.Stats.Add(StatType.ShotsFired, numShots, null);
            }

            // Ammo drops by one per volley, not per shot. Example: with ammoCount 3, two volleys
            // are 1 / fireRate apart, and the third waits reloadTime and refills. An ammoCount of
            // 0 or less means no reloads.
            if (weapon.ammoCount > 0)
            {
                if (state.AmmoCount > 0)
                    state.AmmoCount--;

                if (state.AmmoCount == 0)
                {
                    state.NextShootTime = weapon.reloadTime;
                    state.AmmoCount = weapon.ammoCount;
                }
                else
                {
                    // The wait is set rather than added, so any overshoot below zero is dropped. A
                    // fireRate of zero gives an infinite wait.
                    state.NextShootTime = 1f / fireRate;
                }
            }
            else
            {
                state.NextShootTime = 1f / fireRate;
            }

            state.RandomNumber = Random.Range(-1f, 1f); /// Reroll

            OnHardpointFired.Fire(hardPoint);
        }
    }
}
