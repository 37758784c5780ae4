/*
 * Builds and drives the visual layer for a game session. Init creates an object pool and fills it,
 * along with the resource cache, from the session's league zones, its holiday settings and the
 * global config databases. It then subscribes to the session model's create and destroy events.
 * Each create event makes a view through that view type's MakeView, using the shared pool, and
 * stores it in a per-kind list. Each destroy event finds the view whose Model matches, releases it
 * and drops it from the list, while Tick forwards the frame delta to every listed view.
 */
using System.Collections.Generic;
using TorviNex.ModelCodeGen;
using UnityEngine;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.View;
using com.torvinex.unityui;
using com.torvinex.utils;
using TorviNex.Logger;

public class ViewManager : MonoBehaviour, ITickable
{
    /// <summary>
    /// Set only by Init. OnDestroy reads a null here as "Init never ran", so there are no listeners
    /// to remove.
    /// </summary>
    private GameSessionModel GameSessionModel;

    /// <summary>
    /// Created in Init before any prewarming or subscription, because the prewarm helpers and every
    /// MakeView call below take it.
    /// </summary>
    private GameObjectPool Pool;

    /// <summary>
    /// One list per view kind, filled by the create handlers and emptied by the destroy handlers.
    /// Road overlays also land in RoadChunks because their events use the road chunk handlers.
    /// </summary>
    private List<VehicleView> Vehicles = new List<VehicleView>();
    private List<DroneView> Drones = new List<DroneView>();
    private List<RoadChunkView> RoadChunks = new List<RoadChunkView>();
    private List<BulletView> Bullets = new List<BulletView>();
    private List<PickupView> Pickups = new List<PickupView>();
    private List<ObstacleView> Obstacles = new List<ObstacleView>();
    private List<ForeshadowView> Foreshadows = new List<ForeshadowView>();

    public void Init(GameSessionModel gameSessionModel)
    {
        GameSessionModel = gameSessionModel;

        Pool = new GameObject("Pool", typeof(GameObjectPool)).GetComponent<GameObjectPool>();
        Pool.ReparentInPool = false;
        Pool.transform.localPosition = new Vector3(-5000, 0, 0);

        // Prewarming finishes before any listener is added, so no model event can reach a handler
        // while assets are still being loaded and pre-pooled.
        PrewarmDynamicPool();

        PrewarmPool("PoolPrewarmers/EffectsPrewarm", Pool);
        PrewarmPool("PoolPrewarmers/ProjectilesPrewarm", Pool);
        PrewarmPool("PoolPrewarmers/HudOverlayPrewarm", Pool);

        // Subscribe to the model
        GameSessionModel.OnRoadChunkCreated.AddListener(OnRoadChunkCreated);
        GameSessionModel.OnRoadChunkDestroyed.AddListener(OnRoadChunkDestroyed);
        
        // Overlay events reuse the road chunk handlers, so overlay views are tracked, ticked and
        // released exactly like chunks.
        GameSessionModel.OnRoadOverlayCreated.AddListener(OnRoadChunkCreated);
        GameSessionModel.OnRoadOverlayDestroyed.AddListener(OnRoadChunkDestroyed);
        
        GameSessionModel.OnVehicleCreated.AddListener(OnVehicleCreated);
        GameSessionModel.OnVehicleDestroyed.AddListener(OnVehicleDestroyed);
        
        GameSessionModel.OnDroneCreated.AddListener(OnDroneCreated);
        GameSessionModel.OnDroneDestroyed.AddListener(OnDroneDestroyed);
        
        GameSessionModel.OnProjectileCreated.AddListener(OnProjectileCreated);
        GameSessionModel.OnProjectileDestroyed.AddListener(OnProjectileDestroyed);
        
        GameSessionModel.OnPickupCreated.AddListener(OnPickupCreated);
        GameSessionModel.OnPickupDestroyed.AddListener(OnPickupDestroyed);
        
        GameSessionModel.OnObstacleCreated.AddListener(OnObstacleCreated);
        GameSessionModel.OnObstacleDestroyed.AddListener(OnObstacleDestroyed);

        SpawnHolidayVfx();
    }

    /// <summary>
    /// Unity calls this when the component is destroyed. The null check skips Cleanup when Init was
    /// never called, since Cleanup dereferences the model.
    /// </summary>
    private void OnDestroy()
    {
        if (GameSessionModel != null){
            Cleanup();
        }
    }

    /// <summary>
    /// Runs only when the settings carry a holiday config with a non-empty overlay path. The
    /// overlay is a plain Instantiate, not pooled and kept in no list, so Tick and the destroy
    /// handlers never touch it; its trackers receive the model instead.
    /// </summary>
    private void SpawnHolidayVfx()
    {
        var holidayConfig = GameSessionModel.Settings.HolidayConfig;
        if (holidayConfig != null && !string.IsNullOrEmpty(holidayConfig.flavour.vfxOverlay))
        {
            var vfxPrefab = ResourceCache.Load<GameObject>(holidayConfig.flavour.vfxOverlay);
            var spawnedVfx = Instantiate(vfxPrefab);
            var trackers = spawnedVfx.GetComponentsInChildren<IEnvironmentTracker>();
            foreach (var tracker in trackers)
            {
                tracker.Init(GameSessionModel);
            }
        }
    }

    /// <summary>
    /// Loads assets into ResourceCache and pre-pools instances before play. Counts scale with how
    /// often a prefab may appear: 15 per NPC vehicle, 10 per obstacle and foreshadow, 5 per road
    /// chunk, rival, pickup and weapon, and 1 per boss, transformation vehicle, player vehicle and
    /// armor. Explosions, buff effects, drone prefabs, projectiles and specular textures are only
    /// cached, not pooled.
    /// </summary>
    private void PrewarmDynamicPool()
    {
        PlayerProfile playerProfile = App.Instance.Profile;

        var leagueTemplate = GameSessionModel.LeagueRoom;

        if (leagueTemplate != null)
        {
            foreach (var zone in leagueTemplate.Zones)
            {
                PrewarmZone(zone);
            }
        }
        
        if (GameSessionModel.Settings.HolidayConfig != null)
        {
            PrewarmZone(GameSessionModel.Settings.HolidayConfig.mechanics.raceZone);
        }

        // Zones flagged specialZone are prewarmed in every session, whatever the league room
        // holds.
        foreach (var zone in GameConfigHandler.Instance.Data.ZoneDatabase)
        {
            if (zone.specialZone)
            {
                PrewarmZone(zone);
            }
        }

        // If the garage has no current vehicle or its template lookup fails,
        // currentVehicleTemplate stays null, and the NPC filter below keeps every NPC.
        var currentVehicleProfile = ((IVehicleProfileProvider)App.Instance.Profile.Garage).CurrentVehicle;
        VehicleTemplate currentVehicleTemplate = null;
        if (currentVehicleProfile != null)
        {
            currentVehicleTemplate = GameConfigHandler.Instance.GetVehicleById(currentVehicleProfile.Template);
            if (currentVehicleTemplate != null)
            {
                if (!string.IsNullOrEmpty(currentVehicleTemplate.specular))
                {
                    ResourceCache.Load<Texture2D>(currentVehicleTemplate.specular);
                }

                if (!string.IsNullOrEmpty(currentVehicleTemplate.explosionPrefab))
                {
                    ResourceCache.Load<GameObject>(currentVehicleTemplate.explosionPrefab);
                }
                // The player's own vehicle and its armor get one pooled instance each. A prefab
                // that fails to load is skipped.
                VehicleView vehiclePrefab = ResourceCache.Load<VehicleView>(currentVehicleTemplate.prefab);
                if (vehiclePrefab != null) Pool.PrePool(vehiclePrefab.gameObject, 1);
                ArmorView armorPrefab = ResourceCache.Load<ArmorView>(currentVehicleTemplate.armorPrefab);
                if (armorPrefab != null) Pool.PrePool(armorPrefab.gameObject, 1);
            }
        }

        foreach (var vehicleTemplate in GameConfigHandler.Instance.Data.NpcVehicleDatabase)
        {
            // Keeps NPCs near the player's level. With a current level of 5, an NPC is skipped
            // when its level is above 1.5 and below 4.5, or above 8.5. So levels 1 and 6 are kept,
            // while 3 and 9 are skipped. Because && binds tighter than ||, NPCs at or below 1.5
            // face only the upper bound.
            if (currentVehicleTemplate != null && (vehicleTemplate.level > 1.5f && vehicleTemplate.level < currentVehicleTemplate.level - 0.5f
                || vehicleTemplate.level > currentVehicleTemplate.level + 3.5f))
            {
                continue;
            }
            ResourceCache.Load<GameObject>(vehicleTemplate.explosionPrefab);
            VehicleView vehiclePrefab = ResourceCache.Load<VehicleView>(vehicleTemplate.prefab);
            if (vehiclePrefab != null) Pool.PrePool(vehiclePrefab.gameObject, 15);
        }

        foreach (var vehicleTemplate in GameConfigHandler.Instance.Data.BossVehicleDatabase)
        {
            VehicleView vehiclePrefab = ResourceCache.Load<VehicleView>(vehicleTemplate.prefab);
            if (vehiclePrefab != null) Pool.PrePool(vehiclePrefab.gameObject, 1);
        }

        if (leagueTemplate != null && leagueTemplate.BossVehicle != null)
        {
            VehicleView vehiclePrefab = ResourceCache.Load<VehicleView>(leagueTemplate.BossVehicle.prefab);
            if (vehiclePrefab != null) Pool.PrePool(vehiclePrefab.gameObject, 1);
        }

        foreach (var vehicleTemplate in GameConfigHandler.Instance.Data.TransformationVehicleDatabase)
        {
            // Only transformation vehicles the garage resolves to a profile are loaded and pooled.
            var vehicleProfile = ((IVehicleProfileProvider)playerProfile.Garage).GetVehicleTo(vehicleTemplate);
            if (vehicleProfile != null)
            {
                VehicleView vehiclePrefab = ResourceCache.Load<VehicleView>(vehicleTemplate.prefab);
                if (vehiclePrefab != null)
                {
                    Pool.PrePool(vehiclePrefab.gameObject, 1);
                }
            }
        }

        foreach (var vehicleTemplate in GameConfigHandler.Instance.Data.RivalVehicleDatabase)
        {
            VehicleView vehiclePrefab = ResourceCache.Load<VehicleView>(vehicleTemplate.prefab);
            if (vehiclePrefab != null) Pool.PrePool(vehiclePrefab.gameObject, 5);
        }

        foreach (var pickupTemplate in GameConfigHandler.Instance.Data.PickupDatabase)
        {
            GameObject pickupPrefab = ResourceCache.Load<GameObject>(pickupTemplate.prefab);
            if (pickupPrefab != null) Pool.PrePool(pickupPrefab, 5);
            // The boosted prefab gets its own five instances, alongside the normal one; either may
            // fail to load and is then skipped.
            pickupPrefab = ResourceCache.Load<GameObject>(pickupTemplate.boostedPrefab);
            if (pickupPrefab != null) Pool.PrePool(pickupPrefab, 5);
        }

        foreach (var buffTemplate in GameConfigHandler.Instance.Data.BuffDatabase)
        {
            if (!string.IsNullOrEmpty(buffTemplate.effect))
            {
                ResourceCache.Load<GameObject>(buffTemplate.effect);
            }
        }

        foreach (var droneTemplate in GameConfigHandler.Instance.Data.DroneDatabase)
        {
            if (!string.IsNullOrEmpty(droneTemplate.prefab))
            {
                ResourceCache.Load<GameObject>(droneTemplate.prefab);
            }

            if (!string.IsNullOrEmpty(droneTemplate.explosionPrefab))
            {
                ResourceCache.Load<GameObject>(droneTemplate.explosionPrefab);
            }

            foreach (var cTemplate in droneTemplate.colors)
            {
                if (!string.IsNullOrEmpty(cTemplate.Specular))
                {
                    ResourceCache.Load<Texture2D>(cTemplate.Specular);
                }
            }
        }

        foreach (var weaponTemplate in GameConfigHandler.Instance.Data.WeaponDatabase)
        {
            GameObject weaponPrefab = ResourceCache.Load<GameObject>(weaponTemplate.prefab);
            if (weaponPrefab != null) Pool.PrePool(weaponPrefab, 5);

            if (weaponTemplate != null && weaponTemplate.projectile != null)
            {
                ResourceCache.Load<GameObject>(weaponTemplate.projectile.prefab);
            }
        }

        foreach (var obstacleTemplate in GameConfigHandler.Instance.Data.ObstacleDatabase)
        {
            if (!string.IsNullOrEmpty(obstacleTemplate.prefab))
            {
                GameObject prefab = ResourceCache.Load<GameObject>(obstacleTemplate.prefab);
                if (prefab != null) Pool.PrePool(prefab, 10);
            }
            if (!string.IsNullOrEmpty(obstacleTemplate.foreshadowPrefab))
            {
                GameObject prefab = ResourceCache.Load<GameObject>(obstacleTemplate.foreshadowPrefab);
                if (prefab != null) Pool.PrePool(prefab, 10);
            }
        }

        LoadCacheMisses();
    }

    /// <summary>
    /// Static and independent of the session: four fixed paths, each loaded into ResourceCache
    /// without pooling.
    /// </summary>
    private static void LoadCacheMisses()
    {
        ResourceCache.Load<SAUIWorldTracker>("UIPrefabs/HealthBarPrefabBoss");
        ResourceCache.Load<SAUIWorldTracker>("UIPrefabs/HealthBarPrefab");
        ResourceCache.Load<WorldTrackingUI>("UIPrefabs/ScorePrefab");
        ResourceCache.Load<GameObject>("Sprites/Impacts/Impact");
    }

    /// <summary>
    /// Pre-pools five instances each of the start, end and transition chunks when set, and of every
    /// entry in chunks and overlays. A zone that is both in the league room and flagged special
    /// passes through here twice.
    /// </summary>
    private void PrewarmZone(ZoneTemplate zone)
    {
        if (zone.startChunk != null)
        {
            GameObject chunkPrefab = ResourceCache.Load<GameObject>(zone.startChunk.prefab);
            if (chunkPrefab != null)
            {
                Pool.PrePool(chunkPrefab, 5);
            }
        }
        
        if (zone.endChunk != null)
        {
            GameObject chunkPrefab = ResourceCache.Load<GameObject>(zone.endChunk.prefab);
            if (chunkPrefab != null)
            {
                Pool.PrePool(chunkPrefab, 5);
            }
        }
        
        if (zone.transitionChunk != null)
        {
            GameObject chunkPrefab = ResourceCache.Load<GameObject>(zone.transitionChunk.prefab);
            if (chunkPrefab != null)
            {
                Pool.PrePool(chunkPrefab, 5);
            }
        }

        foreach (RoadChunkTemplate chunk in zone.chunks)
        {
            GameObject chunkPrefab = ResourceCache.Load<GameObject>(chunk.prefab);
            if (chunkPrefab != null)
            {
                Pool.PrePool(chunkPrefab, 5);
            }
        }

        foreach (RoadChunkTemplate chunk in zone.overlays)
        {
            GameObject chunkPrefab = ResourceCache.Load<GameObject>(chunk.prefab);
            if (chunkPrefab != null)
            {
                Pool.PrePool(chunkPrefab, 5);
            }
        }
    }

    /// <summary>
    /// Delegates to a PoolPrewarmer asset at the given path. When Load returns null, nothing is
    /// prewarmed.
    /// </summary>
    private void PrewarmPool(string path, GameObjectPool pool)
    {
        var prewarmer = ResourceCache.Load<PoolPrewarmer>(path);
        if (prewarmer != null)
        {
            prewarmer.Prewarm(pool);
        }
    }

    /// <summary>
    /// Removes exactly the listeners Init added, pairing each event with the same handler,
    /// including the overlay events with the road chunk handlers. Views already made are not
    /// released here.
    /// </summary>
    public void Cleanup()
    {
        GameSessionModel.OnRoadChunkCreated.RemoveListener(OnRoadChunkCreated);
        GameSessionModel.OnRoadChunkDestroyed.RemoveListener(OnRoadChunkDestroyed);
        
        GameSessionModel.OnRoadOverlayCreated.RemoveListener(OnRoadChunkCreated);
        GameSessionModel.OnRoadOverlayDestroyed.RemoveListener(OnRoadChunkDestroyed);
        
        GameSessionModel.OnVehicleCreated.RemoveListener(OnVehicleCreated);
        GameSessionModel.OnVehicleDestroyed.RemoveListener(OnVehicleDestroyed);
        
        GameSessionModel.OnDroneCreated.RemoveListener(OnDroneCreated);
        GameSessionModel.OnDroneDestroyed.RemoveListener(OnDroneDestroyed);
        
        GameSessionModel.OnProjectileCreated.RemoveListener(OnProjectileCreated);
        GameSessionModel.OnProjectileDestroyed.RemoveListener(OnProjectileDestroyed);
        
        GameSessionModel.OnPickupCreated.RemoveListener(OnPickupCreated);
        GameSessionModel.OnPickupDestroyed.RemoveListener(OnPickupDestroyed);
        
        GameSessionModel.OnObstacleCreated.RemoveListener(OnObstacleCreated);
        GameSessionModel.OnObstacleDestroyed.RemoveListener(OnObstacleDestroyed);
    }

    /// <summary>
    /// Ticks in a fixed order: road chunks, vehicles, drones, bullets, pickups, obstacles, then
    /// foreshadows. The null checks use Unity's overloaded equality, so a destroyed entry is
    /// skipped but stays in its list.
    /// </summary>
    public void Tick(float deltaTime)
    {
        for (int i = 0; i < RoadChunks.Count; i++)
        {
            if (RoadChunks[i] != null)
            {
                RoadChunks[i].Tick(deltaTime);
            }
        }
        for (int i = 0; i < Vehicles.Count; i++)
        {
            if (Vehicles[i] != null)
            {
                Vehicles[i].Tick(deltaTime);
            }
        }
        for (int i = 0; i < Drones.Count; i++)
        {
            if (Drones[i] != null)
            {
                Drones[i].Tick(deltaTime);
            }
        }
        for (int i = 0; i < Bullets.Count; i++)
        {
            if (Bullets[i] != null)
            {
                Bullets[i].Tick(deltaTime);
            }
        }
        for (int i = 0; i < Pickups.Count; i++)
        {
            if (Pickups[i] != null)
            {
                Pickups[i].Tick(deltaTime);
            }
        }
        for (int i = 0; i < Obstacles.Count; i++)
        {
            if (Obstacles[i] != null)
            {
                Obstacles[i].Tick(deltaTime);
            }
        }
        
        for (int i = 0; i < Foreshadows.Count; i++)
        {
            if (Foreshadows[i] != null)
            {
                Foreshadows[i].Tick(deltaTime);
            }
        }
    }

    /// <summary>
    /// Creates a GameObject carrying component T and parents it without keeping its world position,
    /// so its local transform stays at identity under parent. Returns that component.
    /// </summary>
    private T MakeView<T>(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(T));
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Returns 100 when wantedWorldSize is zero or negative. Otherwise the factors of 100 cancel
    /// and the result is wantedWorldSize / boundsHeight. For example, 2 and 0.5 give a
    /// currentWorldHeight of 50, a scaleFactor of 0.04 and a scale of 4.
    /// </summary>
    public static float CalculateWorldScale(float wantedWorldSize, float boundsHeight)
    {
        float worldScale = 100f;
        if (wantedWorldSize > 0)
        {
            float currentWorldHeight = boundsHeight * 100f;
            float scaleFactor = wantedWorldSize / currentWorldHeight;
            worldScale = 100f * scaleFactor;
        }

        return worldScale;
    }

    /// <summary>
    /// MakeView may return null, and then no view is tracked for this chunk or overlay.
    /// </summary>
    private void OnRoadChunkCreated(RoadChunkModel roadChunk)
    {
        var view = RoadChunkView.MakeView(roadChunk, null, Pool);
        if (view != null)
        {
            RoadChunks.Add(view);
        }
    }

    private void OnRoadChunkDestroyed(RoadChunkModel roadChunk)
    {
        // Matches by model reference and releases the view before it leaves the list. An unknown
        // model is ignored silently.
        RoadChunkView roadView = RoadChunks.Find((RoadChunkView r) => { return r.Model == roadChunk; });
        if (roadView != null)
        {
            GameObjectPool.Release(roadView);
            RoadChunks.Remove(roadView);
        }
    }

    private void OnVehicleCreated(VehicleModel vehicle)
    {
        var view = VehicleView.MakeView(vehicle, null, Pool);
        Vehicles.Add(view);
    }

    private void OnVehicleDestroyed(VehicleModel vehicle)
    {
        // When no view matches, the handler only logs a warning on the MPool channel with the
        // model's instance id and hash code.
        VehicleView vehicleView = FindVehicleView(vehicle);

        if (vehicleView != null)
        {
            DestroyVehicleView(vehicleView);
        }
        else
        {
            Logger.WarnCh("MPool", "Failed to find vehicle view for", vehicle.InstanceId, vehicle.GetHashCode());
        }
    }

    /// <summary>
    /// A linear scan that returns the first view whose Model is this exact instance, or null.
    /// </summary>
    private VehicleView FindVehicleView(VehicleModel vehicle)
    {
        VehicleView vehicleFound = null;

        foreach (var v in Vehicles)
        {
            if (v.Model == vehicle)
            {
                vehicleFound = v;
                break;
            }
        }
        return vehicleFound;
    }

    /// <summary>
    /// An explosion plays only when health reports the vehicle dead, and it is triggered before the
    /// view goes back to the pool.
    /// </summary>
    private void DestroyVehicleView(VehicleView vehicleView)
    {
        if (!vehicleView.Model.Health.IsAlive)
        {
            vehicleView.Explode();
        }
        GameObjectPool.Release(vehicleView);
        Vehicles.Remove(vehicleView);
    }

    private void OnDroneCreated(DroneModel drone)
    {
        var view = DroneView.MakeView(drone, null, Pool);
        Drones.Add(view);
    }

    private void OnDroneDestroyed(DroneModel drone)
    {
        // Drones end through their own Destroy, not a pool release. Removing inside the foreach
        // works only because the loop breaks at once; enumerating further after Remove would
        // throw.
        foreach (var d in Drones)
        {
            if (d && d.Model == drone)
            {
                d.Destroy();
                Drones.Remove(d);
                break;
            }
        }
    }

    private void OnProjectileCreated(ProjectileModel bullet)
    {
        var view = BulletView.MakeView(bullet, null, Pool);
        Bullets.Add(view);
    }

    private void OnProjectileDestroyed(ProjectileModel bullet)
    {
        foreach (var v in Bullets)
        {
            // Return rather than break keeps the warning below to the no-match case. Pickups and
            // drones log nothing in that case.
            if (v && v.Model == bullet)
            {
                GameObjectPool.Release(v);
                Bullets.Remove(v);
                return;
            }
        }
        Logger.WarnCh("MPool", "Projectile destroyed", bullet.InstanceId, bullet.GetHashCode(), "but no view found");
    }

    private void OnPickupCreated(PickupModel pickup)
    {
        var view = PickupView.MakeView(pickup, null, Pool, GameSessionModel);
        Pickups.Add(view);            
    }

    private void OnPickupDestroyed(PickupModel pickup)
    {
        foreach (var v in Pickups)
        {
            if (v && v.Model == pickup)
            {
                GameObjectPool.Release(v);
                Pickups.Remove(v);
                break;
            }
        }
    }

    /// <summary>
    /// One obstacle model yields two independent views, the obstacle and its foreshadow. Each is
    /// tracked only when its MakeView returns one.
    /// </summary>
    private void OnObstacleCreated(ObstacleModel obstacle)
    {
        var view = ObstacleView.MakeView(obstacle, null, Pool);
        if (view != null)
        {
            Obstacles.Add(view);
        }
        
        var foreshadow = ForeshadowView.MakeView(obstacle, null, Pool);
        if (foreshadow != null)
        {
            Foreshadows.Add(foreshadow);
        }
    }

    /// <summary>
    /// Releases both views separately, each loop breaking right after Remove. Only the obstacle can
    /// explode, and only when its health reports it dead.
    /// </summary>
    private void OnObstacleDestroyed(ObstacleModel obstacle)
    {
        foreach (var v in Obstacles)
        {
            if (v && v.Model == obstacle)
            {
                if (!obstacle.Health.IsAlive)
                {
                    v.Explode();
                }
                GameObjectPool.Release(v);
                Obstacles.Remove(v);
                break;
            }
        }
        
        foreach (var f in Foreshadows)
        {
            if (f && f.Model == obstacle)
            {
                GameObjectPool.Release(f);
                Foreshadows.Remove(f);
                break;
            }
        }
    }
}
