/*
 * Keeps the player's owned vehicles and drones as lists of profile transfer objects and runs every
 * garage operation on them: unlocking vehicles, drones and their upgrade slots, raising upgrade
 * levels and star ranks, and setting the current vehicle's livery, skin and attached body.
 * PopulateFromTO loads the lists from a saved user profile and PopulateToTO writes them back. In
 * between, most state-changing methods check their preconditions, spend through Profile.Resources,
 * fire an event and call Profile.MarkDirty. Most of them also take an OpTypes argument:
 * OpTypes.Fake runs only the checks and returns what the real call would return, which
 * HowManyGarageUpgradesCanIDo uses to count possible actions without changing anything.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.Util;
using com.torvinex.unity.spaceflyer.Logic;
using pangolin.Utility;
using SpaceApe.Linq;
using UnityEngine;
using ConfigUpgradeItem = com.torvinex.pangolin.config.UpgradeItem;
using ModelUpgradeItem = com.torvinex.pangolin.model.UpgradeItem;

/// <summary>
/// Owns the mutable garage state for one PlayerProfile. Every lookup pairs a profile with its
/// template by comparing the profile's Template string with the template's id, and List.Find
/// returns the first match, so each template id is expected to appear at most once per list.
/// </summary>
public class PlayerGarage : IProfileComponent, IPlayerGarage, IVehicleProfileProvider, IDisposable
{
    /// <summary>
    /// Backing list for Vehicles. PopulateFromTO replaces this instance, so any reference to the
    /// old list held elsewhere stops seeing later changes.
    /// </summary>
    public List<VehicleProfileTO> vehicles = new List<VehicleProfileTO>();
    /// <summary>
    /// Also replaced wholesale by PopulateFromTO; UnlockDrone appends to it.
    /// </summary>
    public List<DroneProfileTO> Drones = new List<DroneProfileTO>();
    public readonly PlayerProfile Profile;
    public readonly Command<VehicleProfileTO> OnVehicleSelected = new Command<VehicleProfileTO>();
    /// <summary>
    /// Raised by UnlockDroneUpgrade on a real unlock with the drone template and slot type. Drone
    /// slot unlocks use this command instead of the upgrade bus that vehicle slot unlocks use.
    /// </summary>
    public readonly Command<DroneTemplate, UpgradeType> OnDroneUpgradeUnlocked = new Command<DroneTemplate, UpgradeType>();
    public List<VehicleProfileTO> Vehicles
    {
        get { return vehicles; }
    }
    
    public com.torvinex.eventbus.EventBus UpgradeBus { get { return upgradeBus; } }

    /// <summary>
    /// Points at one element of vehicles; set by SetCurrentVehicle and PopulateFromTO.
    /// GetCurrentVehicleTemplate, SetActiveLivery, SetActiveSkin and GetActiveLivery read it
    /// without a null check, so they need a current vehicle.
    /// </summary>
    private VehicleProfileTO currentVehicle;
    /// <summary>
    /// Carries the unlock, upgrade, rank, skin and body events raised here; VehicleSelectedEvent is
    /// the exception and goes straight to Profile.EventBus.
    /// </summary>
    private readonly com.torvinex.eventbus.EventBus upgradeBus;
    
    public VehicleProfileTO CurrentVehicle
    {
        get { return currentVehicle; }
    }

    /// <summary>
    /// Creates the garage bus and registers the profile's EventBus with it through
    /// AddChildBusListener. Both lists stay empty until PopulateFromTO or an unlock call fills
    /// them.
    /// </summary>
    public PlayerGarage(PlayerProfile profile)
    {
        Profile = profile;
        upgradeBus = new com.torvinex.eventbus.EventBus("PlayerGarageUpgrade");
        upgradeBus.AddChildBusListener(profile.EventBus);
    }
    
    public void Dispose()
    {
    }
    
    /// <summary>
    /// Linear scan comparing each drone's Template with droneId; returns the first match, or null
    /// if none matches.
    /// </summary>
    public DroneProfileTO GetDrone(string droneId)
    {
        foreach (DroneProfileTO drone in Drones)
            if (drone.Template == droneId)
                return drone;
        return null;
    }

    public DroneProfileTO GetDrone(DroneTemplate droneTemplate)
    {
        // A null template gives null instead of throwing, which lets UpgradeDroneStars treat it
        // like an unowned drone.
        return droneTemplate == null ? null : GetDrone(droneTemplate.id);
    }

    /// <summary>
    /// Returns null when there are no drones. A single drone is returned directly without drawing a
    /// random number.
    /// </summary>
    public DroneProfileTO GetRandomDrone()
    {
        if (Drones.Count == 0) return null;
        if (Drones.Count == 1) return Drones[0];

        // The int overload of Random.Range excludes its upper bound, so with 3 drones the index is
        // 0, 1 or 2.
        int rndIndex = UnityEngine.Random.Range(0, (int)Drones.Count);
        return Drones[rndIndex];
    }

    /// <summary>
    /// Order matters. The starting vehicle is unlocked first so that requirement checks on later
    /// vehicles can see it. Then every vehicle whose requirements pass is recorded as available,
    /// and free vehicles are unlocked. Finally the free upgrade slots of every owned vehicle and
    /// drone are unlocked, which also fills in slots for profiles loaded from older saves.
    /// Repeating the call is harmless for owned items, because UnlockVehicle and the slot unlock
    /// methods return an error for anything already present.
    /// </summary>
    public void ProcessAutoUnlocks()
    {
        //Unlock starting vehicle
        UnlockVehicle(GameConfigHandler.Instance.Data.GlobalConfig.StartingVehicle);

        // The starting vehicle becomes available here without a VehicleAvailableEvent, unlike the
        // vehicles in the loops below.
        if(!Profile.AvailableVehicles.Contains(GameConfigHandler.Instance.Data.GlobalConfig.StartingVehicle.id))
            Profile.AvailableVehicles.Add(GameConfigHandler.Instance.Data.GlobalConfig.StartingVehicle.id);

        //Player Vehicles
        foreach (VehicleTemplate template in GameConfigHandler.Instance.Data.PlayerVehicleDatabase)
        {
            // An empty error list means every requirement is met. The Contains check keeps each id
            // in AvailableVehicles once and fires the event only the first time.
            if (CheckVehicleUnlockValidation(template).Count == 0)
            {
                if (!Profile.AvailableVehicles.Contains(template.id))
                {
                    Profile.AvailableVehicles.Add(template.id);
                    App.Instance.Bus.Fire(new VehicleAvailableEvent {VehicleTemplate = template});
                }
            }
            
            // A null unlockCost marks a free vehicle. UnlockVehicle still checks requirements, and
            // it makes each newly unlocked player vehicle the current one, so this loop can change
            // the selection.
            if (template.unlockCost == null)
                UnlockVehicle(template);
        }

        //Transformation Vehicles
        foreach (VehicleTemplate template in GameConfigHandler.Instance.Data.TransformationVehicleDatabase)
        {
            // Same steps for transformation vehicles. UnlockVehicle does not select these unless
            // their id is also found in the player vehicle database.
            if (CheckVehicleUnlockValidation(template).Count == 0)
            {
                if (!Profile.AvailableVehicles.Contains(template.id))
                {
                    Profile.AvailableVehicles.Add(template.id);
                    App.Instance.Bus.Fire(new VehicleAvailableEvent {VehicleTemplate = template});
                }
            }
            
            if (template.unlockCost == null)
                UnlockVehicle(template);
        }

        //Unlock No cost Vehicle Upgrades
        foreach (VehicleProfileTO profile in vehicles)
        {
            // A free slot that is already unlocked returns Error_UpgradeFeatureAlreadyUnlocked and
            // changes nothing, so only missing free slots are added.
            VehicleTemplate template = GameConfigHandler.Instance.GetVehicleById(profile.Template);
            
            foreach (ConfigUpgradeItem item in template.upgradeOptions)
            {
                if (item.unlockCost == null)
                    UnlockVehicleUpgrade(template, item.upgradeType);
            }
        }

        //Unlock No cost Drone Upgrades
        foreach (DroneProfileTO profile in Drones)
        {
            // Drone templates come from GetDroneDatabaseById. UnlockDroneUpgrade records its stats
            // only for slots that are really new.
            DroneTemplate template = GameConfigHandler.Instance.Data.GetDroneDatabaseById(profile.Template);
            
            foreach (ConfigUpgradeItem item in template.upgradeOptions)
            {
                if (item.unlockCost == null)
                    UnlockDroneUpgrade(template, item.upgradeType);
            }
        }
    }

    /// <summary>
    /// Copies the arrays into new lists, but the element objects are shared with userProfile, so
    /// the id clearing and skin migration below change those objects too. The current vehicle is
    /// matched by template id when one is stored, otherwise by the legacy id. This lookup must run
    /// before the ids are nulled below, or the fallback could never match.
    /// </summary>
    public void PopulateFromTO(UserProfileTO userProfile)
    {
        vehicles = new List<VehicleProfileTO>(userProfile.Vehicles);
        
        // If nothing matches, Find returns null and the garage has no current vehicle.
        if(!string.IsNullOrEmpty(userProfile.CurrentVehicleTemplateId))
            currentVehicle = vehicles.Find(v => v.Template == userProfile.CurrentVehicleTemplateId);
        else
            currentVehicle = vehicles.Find(v => v.id == userProfile.CurrentVehicleId);

        foreach (VehicleProfileTO profile in vehicles)
        {
            // Ids are cleared once the lookup above has used them; from here on the template id is
            // the only key.
            profile.id = null;
            // Migrates a legacy string skin id. It is translated only while the numeric
            // CurrentSkin is still 0, and the old value is cleared in every case, so the migration
            // runs only once per profile. If no config matches, CurrentSkin stays 0.
            if(!string.IsNullOrEmpty(profile.CurrentSkinOld))
            {
                if(profile.CurrentSkin == 0)
                {
                    SkinConfig skinConfig = GameConfigHandler.Instance.GetSkinConfigByOldId(profile.CurrentSkinOld);
                    if (skinConfig != null)
                    {
                        profile.CurrentSkin = skinConfig.id;
                    }
                }
                profile.CurrentSkinOld = null;
            }
        }
        
        // Drone ids are cleared the same way. Drones have no legacy skin field to migrate.
        Drones = new List<DroneProfileTO>(userProfile.Drones);
        foreach (DroneProfileTO profile in Drones)
            profile.id = null;
    }

    /// <summary>
    /// Writes the live lists out as new arrays that hold the same element objects. With no current
    /// vehicle, CurrentVehicleTemplateId is left as it was, and CurrentVehicleId is never written.
    /// </summary>
    public void PopulateToTO(UserProfileTO userProfile)
    {
        if (currentVehicle != null)
            userProfile.CurrentVehicleTemplateId = currentVehicle.Template;
        if (Vehicles != null)
            userProfile.Vehicles = Vehicles.ToArray();
        if (Drones != null)
            userProfile.Drones = Drones.ToArray();
    }
    
    public VehicleTemplate GetCurrentVehicleTemplate()
    {
        // Needs a current vehicle, and looks only in the player vehicle database.
        VehicleTemplate template = GameConfigHandler.Instance.Data.GetPlayerVehicleDatabaseById(currentVehicle.Template);
        return template;
    }

    /// <summary>
    /// None is an alias of Success, so both have the value 0.
    /// </summary>
    public enum UpgradeVehicleResult
    {
        Success,
        None = Success,
        Error_InvalidUpgradeType,
        Error_VehicleNotOwned,
        Error_UpgradeFeatureNotUnlocked,
        Error_MaxLevelReached,
        Error_InvalidLevelCostData,
        Error_CantAffordUpgrade,
        Error_InvalidTemplate
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned: template, configured slot,
    /// ownership, unlocked slot, level cap, cost table, affordability. A Fake call stops there with
    /// no side effects. A Real call spends the cost, raises the level by one, fires
    /// VehicleUpgraded, plays the sound and tracks the purchase for a non-zero cost, then marks the
    /// profile dirty.
    /// </summary>
    public UpgradeVehicleResult UpgradeVehicle(VehicleTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UpgradeVehicleResult.Error_InvalidTemplate;

        ConfigUpgradeItem upgradeItem = template.upgradeOptions.Find(s => s.upgradeType == type);
        if (upgradeItem == null) return UpgradeVehicleResult.Error_InvalidUpgradeType;
        
        VehicleProfileTO profileTO = Vehicles.Find(s => s.Template == template.id);
        if (profileTO == null) return UpgradeVehicleResult.Error_VehicleNotOwned;
        
        ModelUpgradeItem profileTOUpgradeItem = profileTO.Upgrades.Find(s => s.upgradeType == type);
        if (profileTOUpgradeItem == null) return UpgradeVehicleResult.Error_UpgradeFeatureNotUnlocked;
        
        // Star-limited slots take their cap from the stars owned: with 3 stars and levelsPerStar 4
        // the cap is 11. Slots whose config has 0 stars use the fixed maxLevel.
        int maxLevel = upgradeItem.stars > 0 ? profileTOUpgradeItem.stars * upgradeItem.levelsPerStar - 1 : upgradeItem.maxLevel;
        
        // As in UpgradeDrone, the full maxLevel is reachable: with maxLevel 9 the last allowed
        // upgrade lifts level from 8 to 9.
        if (profileTOUpgradeItem.level >= maxLevel) return UpgradeVehicleResult.Error_MaxLevelReached;
        // The cost of going from level L to L+1 is levelCost[L]. At level 2 the array needs at
        // least 3 entries, or the data is reported as invalid.
        if (upgradeItem.levelCost.Length <= profileTOUpgradeItem.level) return UpgradeVehicleResult.Error_InvalidLevelCostData;

        // Example: at level 0 this reads levelCost[0], the price of reaching level 1.
        Resource cost = upgradeItem.levelCost[profileTOUpgradeItem.level];
        
        if (cost == null) return UpgradeVehicleResult.Error_InvalidLevelCostData;
        // The shortfall is the cost minus the balance read from App.Instance.Profile: a cost of
        // 100 with 30 held reports 70. Only Real calls report it.
        if (!Profile.Resources.CanAfford(cost))
        {
            if (opType == OpTypes.Real)
            {
                int missingCurrencyAmount = cost.amount - App.Instance.Profile.Resources.Get(cost.type);
                PangolinAnalytics.TrackInGameInsufficientPurchase(template.id, cost.type, missingCurrencyAmount);
            }
            
            return UpgradeVehicleResult.Error_CantAffordUpgrade;
        }
        

        if (opType == OpTypes.Real)
        {
            // The spend comes before the level change and the event, so listeners already see the
            // reduced balance.
            Profile.Resources.Spend(cost, RewardTerminal.GARAGE);

            profileTOUpgradeItem.level++;

            upgradeBus.Fire(new VehicleUpgraded
            {
                template = template,
                type = type
            });
            
            // Zero-cost levels still raise the level and mark the profile dirty, but they play no
            // sound and record no purchase.
            if (cost.amount > 0)
            {
                if (upgradeItem != null && !string.IsNullOrEmpty(upgradeItem.sfx))
                    App.Instance.Sound.Play(upgradeItem.sfx);

                PangolinAnalytics.TrackIGPurchase(template.id, "Vehicle", type, cost);
            }
            
            Profile.MarkDirty();
        }
        
        return UpgradeVehicleResult.Success;
    }

    public enum UnlockVehicleUpgradeResult
    {
        Success,
        None = Success,
        Error_InvalidUpgradeType,
        Error_VehicleNotOwned,
        Error_UpgradeFeatureAlreadyUnlocked,
        Error_CantAffordUnlock,
        Error_InvalidTemplate
    }

    /// <summary>
    /// Adds a slot entry for an upgrade type the template offers. The checks fail in order on
    /// template, slot type, ownership, existing entry and affordability. A null unlockCost means
    /// the slot is free, which ProcessAutoUnlocks and UnlockVehicle rely on. A Real call fires the
    /// same VehicleUpgraded event that a level increase fires. Unlike the drone version, an
    /// unaffordable unlock records no shortfall.
    /// </summary>
    public UnlockVehicleUpgradeResult UnlockVehicleUpgrade(VehicleTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UnlockVehicleUpgradeResult.Error_InvalidTemplate;
        
        ConfigUpgradeItem upgradeItem = template.upgradeOptions.Find(s => s.upgradeType == type);
        if (upgradeItem == null) return UnlockVehicleUpgradeResult.Error_InvalidUpgradeType;

        VehicleProfileTO profileTO = Vehicles.Find(s => s.Template == template.id);
        if (profileTO == null) return UnlockVehicleUpgradeResult.Error_VehicleNotOwned;
        
        ModelUpgradeItem profileTOUpgradeItem = profileTO.Upgrades.Find(s => s.upgradeType == type);
        if (profileTOUpgradeItem != null) return UnlockVehicleUpgradeResult.Error_UpgradeFeatureAlreadyUnlocked;
        
        Resource cost = upgradeItem.unlockCost;
        if (cost != null && !Profile.Resources.CanAfford(cost)) return UnlockVehicleUpgradeResult.Error_CantAffordUnlock;

        if (opType == OpTypes.Real)
        {
            if(cost != null)
                Profile.Resources.Spend(cost, RewardTerminal.GARAGE);

            // Array.Resize puts a copy one element longer into the field. The new last element
            // then holds the entry, which starts at level 0 with 1 star, so a star-limited slot
            // begins with a cap of levelsPerStar - 1.
            Array.Resize(ref profileTO.Upgrades, profileTO.Upgrades.Length+1);
            profileTO.Upgrades[profileTO.Upgrades.Length-1] = new ModelUpgradeItem {level = 0, upgradeType = type, stars = 1};
            
            upgradeBus.Fire(new VehicleUpgraded
            {
                template = template,
                type = type
            });
            
            if (cost != null && cost.amount > 0)
                PangolinAnalytics.TrackIGPurchase(template.id, "Vehicle", type, cost);
            
            Profile.MarkDirty();
        }
        
        return UnlockVehicleUpgradeResult.Success;
    }

    public enum UpgradeVehicleStarsResult
    {
        Success,
        Error_InvalidTemplate,
        Error_VehicleNotUnlocked,
        Error_UpgradeHasNoStarLimit,
        Error_UpgradeNotUnlocked,
        Error_AlreadyAtMaximumStars
    }

    /// <summary>
    /// Ranks up all slots together or none. Every configured option must be star-limited, unlocked
    /// and below its star cap, and the first option that fails decides the error. Only then does
    /// each owned entry gain one star, which raises each star-limited cap by levelsPerStar: with
    /// levelsPerStar 5, going from 1 to 2 stars moves the cap from 4 to 9.
    /// </summary>
    public UpgradeVehicleStarsResult UpgradeVehicleStars(VehicleTemplate template, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UpgradeVehicleStarsResult.Error_InvalidTemplate;

        VehicleProfileTO profileTO = GetVehicleTo(template);
        if (profileTO == null) return UpgradeVehicleStarsResult.Error_VehicleNotUnlocked;

        for (int i = 0; i < template.upgradeOptions.Length; i++)
        {
            if (template.upgradeOptions[i].stars == 0)
                return UpgradeVehicleStarsResult.Error_UpgradeHasNoStarLimit;

            ModelUpgradeItem profileUpgradeItem = profileTO.Upgrades.Find(s => s.upgradeType == template.upgradeOptions[i].upgradeType);
            if (profileUpgradeItem == null)
                return UpgradeVehicleStarsResult.Error_UpgradeNotUnlocked;

            // A single slot already at its star cap blocks the rank-up for every slot.
            if (profileUpgradeItem.stars >= template.upgradeOptions[i].stars)
                return UpgradeVehicleStarsResult.Error_AlreadyAtMaximumStars;
        }

        // The increments loop over the profile's entries, not the template's options.
        for (int i = 0; i < profileTO.Upgrades.Length; i++)
        {
            // A Fake call only validates. Unlike the drone version, this fires no event.
            if (opType == OpTypes.Real)
                profileTO.Upgrades[i].stars++;
        }
        if (opType == OpTypes.Real)
            Profile.MarkDirty();

        return UpgradeVehicleStarsResult.Success;
    }

    /// <summary>
    /// Collects every unmet requirement instead of stopping at the first, so callers can show them
    /// all; an empty list means the vehicle can be unlocked. The three requirements are optional:
    /// owning another vehicle, a minimum player level and a minimum stat value. It checks neither
    /// cost nor whether the vehicle is already owned.
    /// </summary>
    public List<ILegacyVehicleRequirement> CheckVehicleUnlockValidation(VehicleTemplate template)
    {
        List<ILegacyVehicleRequirement> unlockErrors = new List<ILegacyVehicleRequirement>();

        VehicleUnlockRequirementOtherVehicle requireVehicle = template.requireOtherVehicle;
        if (requireVehicle != null)
        {
            VehicleProfileTO prof = Vehicles.Find(s => s.Template == requireVehicle.vehicle_id);
            if (prof == null)
                unlockErrors.Add(requireVehicle);
        }

        VehicleUnlockRequirementPlayerLevel requirePlayerLevel = template.requirePlayerLevel;
        if (requirePlayerLevel != null)
        {
            // The comparison is strict, so a level equal to the requirement passes.
            if (Profile.Resources.Level < requirePlayerLevel.level)
                unlockErrors.Add(requirePlayerLevel);
        }

        VehicleUnlockRequirementStat requireStat = template.requireStat;
        if (requireStat != null)
        {
            // The stat is compared as a float; a value equal to the requirement passes.
            float statValue = Profile.Stats.Get(requireStat.stat);
            if (statValue < requireStat.value)
                unlockErrors.Add(requireStat);
        }

        return unlockErrors;
    }

    public enum UnlockVehicleResult
    {
        Success,
        Error_InvalidTemplate,
        Error_CantAffordUnlock,
        Error_AlreadyUnlocked,
        Error_RequirementNotMet,
        Error_RequireOtherVehicle,
        Error_RequirePlayerLevel,
        Error_RequireStatValue,
    }
    
    /// <summary>
    /// Rejects a duplicate first, then unmet requirements, then an unaffordable cost; Fake returns
    /// at that point. A Real call spends the cost, builds the profile with the template's default
    /// livery and skin, adds it, unlocks the free slots, updates selection and stats, fires
    /// VehicleUnlocked, tracks a paid unlock and marks the profile dirty.
    /// </summary>
    public UnlockVehicleResult UnlockVehicle(VehicleTemplate template, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UnlockVehicleResult.Error_InvalidTemplate;
        if (Vehicles.Find(s => s.Template == template.id) != null) return UnlockVehicleResult.Error_AlreadyUnlocked;

        List<ILegacyVehicleRequirement> unlockErrors = CheckVehicleUnlockValidation(template);
        if (unlockErrors.Count > 0) return UnlockVehicleResult.Error_RequirementNotMet;

        if (template.unlockCost != null && !Profile.Resources.CanAfford(template.unlockCost)) return UnlockVehicleResult.Error_CantAffordUnlock;
        
        if (opType == OpTypes.Real)
        {
            if (template.unlockCost != null)
                Profile.Resources.Spend(template.unlockCost, RewardTerminal.GARAGE);

            VehicleProfileTO profileTO = new VehicleProfileTO();
            profileTO.Template = template.id;
            profileTO.CurrentLivery = template.defaultLivery;
            // Skin precedence: the defaultSkin object, then the legacy defaultSkinOld id
            // translated through the config, otherwise CurrentSkin keeps the value the new object
            // starts with.
            if (template.defaultSkin != null)
                profileTO.CurrentSkin = template.defaultSkin.id;
            else if (!string.IsNullOrEmpty(template.defaultSkinOld))
            {
                SkinConfig skinConfig = GameConfigHandler.Instance.GetSkinConfigByOldId(template.defaultSkinOld);
                if (skinConfig != null)
                {
                    profileTO.CurrentSkin = skinConfig.id;
                }
            }
            
            // This has to come before the slot loop, because UnlockVehicleUpgrade finds the
            // profile through Vehicles and would otherwise return Error_VehicleNotOwned.
            Vehicles.Add(profileTO);

            for(int i = 0; i < template.upgradeOptions.Length; i++)
            {
                if(template.upgradeOptions[i].unlockCost == null)
                {
                    UnlockVehicleUpgrade(template, template.upgradeOptions[i].upgradeType);
                }
            }
            
            // The player database is checked first, so a template listed in both databases counts
            // only as a player vehicle.
            if (GameConfigHandler.Instance.Data.GetPlayerVehicleDatabaseById(template.id) != null)
            {
                // Every newly unlocked player vehicle becomes the current one at once, which fires
                // VehicleSelectedEvent.
                SetCurrentVehicle(profileTO);
                Profile.Stats.Add(StatType.COLLECT_PLAYER_VEHICLE, 1);
            }
            else if (GameConfigHandler.Instance.Data.GetTransformationVehicleDatabaseById(template.id) != null)
            {
                Profile.Stats.Add(StatType.COLLECT_TRANSFORMATION_VEHICLE, 1);
            }
            
            UpgradeBus.Fire(new VehicleUnlocked()
            {
                template = template
            });
            
            if (template.unlockCost != null && template.unlockCost.amount > 0)
                PangolinAnalytics.TrackIGPurchase(template.id, "Vehicle", template.unlockCost);
            
            Profile.MarkDirty();
        }
        
        return UnlockVehicleResult.Success;
    }

    public VehicleProfileTO GetVehicleTo(VehicleTemplate template)
    {
        // The template must be non-null because its id is read; an unowned template gives null.
        var vehicleToStat = Vehicles.Find(s => s.Template == template.id);
        return vehicleToStat;
    }
    
    public enum SetCurrentVehicleResult
    {
        Success,
        Error_InvalidVehicle,
        Error_VehicleNotUnlocked,
    }

    /// <summary>
    /// An unowned template becomes a null profile and is reported as Error_InvalidVehicle, not
    /// Error_VehicleNotUnlocked.
    /// </summary>
    public SetCurrentVehicleResult SetCurrentVehicle(VehicleTemplate vehicle, OpTypes opType = OpTypes.Real)
    {
        return SetCurrentVehicle(GetVehicleTo(vehicle), opType);
    }

    public SetCurrentVehicleResult SetCurrentVehicle(VehicleProfileTO vehicle, OpTypes opType = OpTypes.Real)
    {
        if (vehicle == null) return SetCurrentVehicleResult.Error_InvalidVehicle;
        if (!Vehicles.Contains(vehicle)) return SetCurrentVehicleResult.Error_VehicleNotUnlocked;
        
        if (opType == OpTypes.Real)
        {
            currentVehicle = vehicle;
            // Fired on Profile.EventBus, not the upgrade bus. Selecting the vehicle that is
            // already current still fires the event and marks the profile dirty.
            Profile.EventBus.Fire(new VehicleSelectedEvent {vehicle = currentVehicle});
            Profile.MarkDirty();
        }

        return SetCurrentVehicleResult.Success;
    }
    
    /// <summary>
    /// Reads the stars of the drone entry that matches only the template's first upgrade option. It
    /// returns 0 for a null template, a template with no options, an unowned drone, a drone with no
    /// entries, or a first slot that is not unlocked. UpgradeDroneStars raises all entries
    /// together, so the first slot stands for the drone's rank.
    /// </summary>
    public int GetStarLevel(DroneTemplate template)
    {
        int starsAmount = 0;
        if (template != null && template.upgradeOptions.Length > 0)
        {
            DroneProfileTO profileTO = Drones.Find(d => d.Template == template.id);
            if (profileTO != null && profileTO.Upgrades.Length > 0)
            {
                ModelUpgradeItem upgradeItem = profileTO.Upgrades.Find(u => u.upgradeType == template.upgradeOptions[0].upgradeType);
                if (upgradeItem != null)
                {
                    starsAmount = upgradeItem.stars;
                }
            }
        }
        return starsAmount;
    }

    /// <summary>
    /// Follows the same check order and cap arithmetic as UpgradeVehicle. The differences are that
    /// it fires DroneUpgraded through the UpgradeBus property and that the analytics call also
    /// carries the level.
    /// </summary>
    public UpgradeDroneResult UpgradeDrone(DroneTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UpgradeDroneResult.Error_InvalidTemplate;

        ConfigUpgradeItem upgradeItem = template.upgradeOptions.Find(s => s.upgradeType == type);
        if (upgradeItem == null) return UpgradeDroneResult.Error_InvalidUpgradeType;
        
        DroneProfileTO profileTO = Drones.Find(s => s.Template == template.id);
        if (profileTO == null) return UpgradeDroneResult.Error_DroneNotOwned;

        ModelUpgradeItem profileTOUpgradeItem = profileTO.Upgrades.Find(s => s.upgradeType == type);
        if (profileTOUpgradeItem == null) return UpgradeDroneResult.Error_UpgradeFeatureNotUnlocked;

        int maxLevel = upgradeItem.stars > 0 ? profileTOUpgradeItem.stars * upgradeItem.levelsPerStar - 1 : upgradeItem.maxLevel;

        // As in UpgradeVehicle, the full maxLevel is reachable here: stars 2 and levelsPerStar 5
        // lets the level rise to 9.
        if (profileTOUpgradeItem.level >= maxLevel) return UpgradeDroneResult.Error_MaxLevelReached;
        if (upgradeItem.levelCost.Length <= profileTOUpgradeItem.level) return UpgradeDroneResult.Error_InvalidLevelCostData;

        Resource cost = upgradeItem.levelCost[profileTOUpgradeItem.level];
        
        if (cost == null) return UpgradeDroneResult.Error_InvalidLevelCostData;
        if (!Profile.Resources.CanAfford(cost))
        {
            if (opType == OpTypes.Real)
            {
                int missingCurrencyAmount = cost.amount - App.Instance.Profile.Resources.Get(cost.type);
                PangolinAnalytics.TrackInGameInsufficientPurchase(template.id, cost.type, missingCurrencyAmount);
            }

            return UpgradeDroneResult.Error_CantAffordUpgrade;
        }

        if (opType == OpTypes.Real)
        {
            Profile.Resources.Spend(cost, RewardTerminal.GARAGE);
            profileTOUpgradeItem.level++;
            UpgradeBus.Fire(new DroneUpgraded
            {
                template = template,
                type = type
            });
            
            if (cost.amount > 0)
            {
                if (upgradeItem != null && !string.IsNullOrEmpty(upgradeItem.sfx))
                    App.Instance.Sound.Play(upgradeItem.sfx);

                // The level passed here has already been raised, so the first paid upgrade from
                // level 0 reports 1.
                PangolinAnalytics.TrackIGPurchase(template.id, "Drone", type, profileTOUpgradeItem.level, cost);
            }
            
            Profile.MarkDirty();
        }

        return UpgradeDroneResult.Success;
    }

    public enum UnlockDroneUpgradeResult
    {
        Success,
        None = Success,
        Error_InvalidUpgradeType,
        Error_DroneNotOwned,
        Error_UpgradeFeatureAlreadyUnlocked,
        Error_CantAffordUnlock,
        Error_InvalidTemplate
    }

    /// <summary>
    /// Same checks as UnlockVehicleUpgrade, but an unaffordable Real call records the shortfall, a
    /// Real unlock adds two stats, and the result is signalled through OnDroneUpgradeUnlocked
    /// instead of a bus event.
    /// </summary>
    public UnlockDroneUpgradeResult UnlockDroneUpgrade(DroneTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UnlockDroneUpgradeResult.Error_InvalidTemplate;
        
        ConfigUpgradeItem upgradeItem = template.upgradeOptions.Find(s => s.upgradeType == type);
        if (upgradeItem == null) return UnlockDroneUpgradeResult.Error_InvalidUpgradeType;

        DroneProfileTO profileTO = Drones.Find(s => s.Template == template.id);
        if (profileTO == null) return UnlockDroneUpgradeResult.Error_DroneNotOwned;
        
        ModelUpgradeItem profileTOUpgradeItem = profileTO.Upgrades.Find(s => s.upgradeType == type);
        if (profileTOUpgradeItem != null) return UnlockDroneUpgradeResult.Error_UpgradeFeatureAlreadyUnlocked;

        Resource cost = upgradeItem.unlockCost;
        if (cost != null && !Profile.Resources.CanAfford(cost))
        {
            if (opType == OpTypes.Real)
            {
                int missingCurrencyAmount = cost.amount - App.Instance.Profile.Resources.Get(cost.type);
                PangolinAnalytics.TrackInGameInsufficientPurchase(template.id, cost.type, missingCurrencyAmount);
            }

            return UnlockDroneUpgradeResult.Error_CantAffordUnlock;
        }

        if (opType == OpTypes.Real)
        {
            if(cost != null)
                Profile.Resources.Spend(cost, RewardTerminal.GARAGE);

            // Grows the array by one the same way as for vehicles; the new entry starts at level 0
            // with 1 star.
            Array.Resize(ref profileTO.Upgrades, profileTO.Upgrades.Length+1);
            profileTO.Upgrades[profileTO.Upgrades.Length-1] = new ModelUpgradeItem {level = 0, upgradeType = type, stars = 1};
            
            // Each new slot adds 1 to both stats, including the free slots that UnlockDrone and
            // ProcessAutoUnlocks add.
            Profile.Stats.Add(StatType.COLLECTED_UPGRADE_DRONE, 1);
            Profile.Stats.Add(StatType.DRONE_LVL_MAXED, 1);
            
            OnDroneUpgradeUnlocked.Fire(template, type);
            
            if (cost != null && cost.amount > 0)
                PangolinAnalytics.TrackIGPurchase(template.id, "Drone", type, cost);

            Profile.MarkDirty();
        }

        return UnlockDroneUpgradeResult.Success;
    }

    /// <summary>
    /// Runs the same three optional checks as the vehicle version against a DroneTemplate and
    /// returns the unmet ones as plain objects. The required vehicle is looked up in Vehicles, not
    /// Drones.
    /// </summary>
    public List<object> CheckDroneUnlockValidation(DroneTemplate template)
    {
        List<object> unlockErrors = new List<object>();

        VehicleUnlockRequirementOtherVehicle requireVehicle = template.requireOtherVehicle;
        if (requireVehicle != null)
        {
            VehicleProfileTO prof = Vehicles.Find(s => s.Template == requireVehicle.vehicle_id);
            if (prof == null)
                unlockErrors.Add(requireVehicle);
        }

        VehicleUnlockRequirementPlayerLevel requirePlayerLevel = template.requirePlayerLevel;
        if (requirePlayerLevel != null)
        {
            if (Profile.Resources.Level < requirePlayerLevel.level)
                unlockErrors.Add(requirePlayerLevel);
        }

        VehicleUnlockRequirementStat requireStat = template.requireStat;
        if (requireStat != null)
        {
            float statValue = Profile.Stats.Get(requireStat.stat);
            if (statValue < requireStat.value)
                unlockErrors.Add(requireStat);
        }

        return unlockErrors;
    }

    public enum UnlockDroneResult
    {
        Success,
        Error_InvalidTemplate,
        Error_CantAffordUnlock,
        Error_AlreadyUnlocked,
        Error_RequirementNotMet
    }

    /// <summary>
    /// Mirrors UnlockVehicle. The drone-level price is template.unlock_cost, which is separate from
    /// each option's unlockCost. The new profile carries only the template id. It is added before
    /// the slot loop so that UnlockDroneUpgrade can find it. Unlocking a drone never changes the
    /// current vehicle.
    /// </summary>
    public UnlockDroneResult UnlockDrone(DroneTemplate template, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UnlockDroneResult.Error_InvalidTemplate;
        if (Drones.Find(s => s.Template == template.id) != null) return UnlockDroneResult.Error_AlreadyUnlocked;

        List<object> unlockErrors = CheckDroneUnlockValidation(template);
        if (unlockErrors.Count > 0) return UnlockDroneResult.Error_RequirementNotMet;
        
        if (template.unlock_cost != null && !Profile.Resources.CanAfford(template.unlock_cost)) return UnlockDroneResult.Error_CantAffordUnlock;
        
        if (opType == OpTypes.Real)
        {
            if (template.unlock_cost != null)
                Profile.Resources.Spend(template.unlock_cost, RewardTerminal.GARAGE);

            DroneProfileTO profileTO = new DroneProfileTO();
            profileTO.Template = template.id;;
            Drones.Add(profileTO);

            for (int i = 0; i < template.upgradeOptions.Length; i++)
            {
                if(template.upgradeOptions[i].unlockCost == null)
                {
                    UnlockDroneUpgrade(template, template.upgradeOptions[i].upgradeType);
                }
            }

            UpgradeBus.Fire(new DroneUnlockedEvent()
            {
                DroneTemplate = template
            });
            
            if (template.unlock_cost != null && template.unlock_cost.amount > 0)
                PangolinAnalytics.TrackIGPurchase(template.id, "Drone", template.unlock_cost);

            Profile.MarkDirty();
        }
        
        return UnlockDroneResult.Success;
    }

    public enum UpgradeDroneStarsResult
    {
        Success,
        Error_InvalidTemplate,
        Error_DroneNotUnlocked,
        Error_UpgradeHasNoStarLimit,
        Error_UpgradeNotUnlocked,
        Error_AlreadyAtMaximumStars
    }

    public enum UpgradeDroneResult
    {
        Success,
        None = Success,
        Error_InvalidUpgradeType,
        Error_DroneNotOwned,
        Error_UpgradeFeatureNotUnlocked,
        Error_MaxLevelReached,
        Error_InvalidLevelCostData,
        Error_CantAffordUpgrade,
        Error_InvalidTemplate
    }

    /// <summary>
    /// Uses the same all-or-nothing checks as UpgradeVehicleStars, finding the drone through
    /// GetDrone. A Real call adds one star to every entry, fires DroneRankedUpEvent and adds
    /// DRONE_LVL_MAXED, but does not call MarkDirty. A Fake call only validates.
    /// </summary>
    public UpgradeDroneStarsResult UpgradeDroneStars(DroneTemplate template, OpTypes opType = OpTypes.Real)
    {
        if (template == null) return UpgradeDroneStarsResult.Error_InvalidTemplate;

        DroneProfileTO profileTO = GetDrone(template);
        if (profileTO == null) return UpgradeDroneStarsResult.Error_DroneNotUnlocked;

        for (int i = 0; i < template.upgradeOptions.Length; i++)
        {
            if (template.upgradeOptions[i].stars == 0)
                return UpgradeDroneStarsResult.Error_UpgradeHasNoStarLimit;

            ModelUpgradeItem profileUpgradeItem = profileTO.Upgrades.Find(s => s.upgradeType == template.upgradeOptions[i].upgradeType);
            if (profileUpgradeItem == null)
                return UpgradeDroneStarsResult.Error_UpgradeNotUnlocked;

            if (profileUpgradeItem.stars >= template.upgradeOptions[i].stars)
                return UpgradeDroneStarsResult.Error_AlreadyAtMaximumStars;
        }

        if (opType == OpTypes.Real)
        {
            int newestStarLevel = -1; //Do not assume the upgrade items are in order. Some might be at different star values.
            for (int i = 0; i < profileTO.Upgrades.Length; i++)
            {
                ModelUpgradeItem item = profileTO.Upgrades[i];
                item.stars++;

                // Example: entries at 2 and 3 stars become 3 and 4, and the event reports 4. A
                // drone with no entries reports -1.
                if (item.stars > newestStarLevel)
                {
                    newestStarLevel = item.stars;
                }
            }

            UpgradeBus.Fire(new DroneRankedUpEvent()
            {
                DroneTemplate = template,
                stars = newestStarLevel
            });
            
            Profile.Stats.Add(StatType.DRONE_LVL_MAXED, 1);
        }

        return UpgradeDroneStarsResult.Success;
    }

    /// <summary>
    /// Does nothing when the livery equals the current one. It keeps the current skin if that skin
    /// is valid for the new livery, otherwise it takes the profile's first skin for that slot. When
    /// a skin is found, the body is cleared and the livery and skin are stored. With no skin and a
    /// Null livery, the template defaults are restored instead. With no skin and any other livery,
    /// nothing changes. This method does not mark the profile dirty.
    /// </summary>
    public void SetActiveLivery(LiverySlot livery)
    {
        if (livery != currentVehicle.CurrentLivery)
        {
            //Get current active skin
            SkinConfig currentSkin = GameConfigHandler.Instance.Data.GetSkinConfigById(currentVehicle.CurrentSkin);

            SkinConfig newSkin; //Save the active skin to set after the livery
            //If the skin is valid for the new livery, save it so it is not changed
            //Otherwise (when current skin is not compatible or is undefined) will use a default skin for the slot
            if (currentSkin != null && VehicleSpriteUtil.IsLiveryValid(currentSkin, livery))
            {
                newSkin = currentSkin;
            }
            else
            {
                newSkin = Profile.Skins.GetFirstSkinForSlot(livery);
            }

            //Save previous body to reattach, in case it was removed by the new skin
            VehicleBodyConfig prevBody = VehicleUtil.GetVehicleBodyConfig(currentVehicle);
            
            //Set body to null before any change, then change the skin, store the new livery and fire the event
            if(newSkin != null)
            {
                // Clearing happens after prevBody was captured above, so the event can hand the
                // old body to listeners.
                UnsetBodyIfThereIsOne();
                currentVehicle.CurrentLivery = livery;
                currentVehicle.CurrentSkin = newSkin.id;
                
                upgradeBus.Fire(new CurrentVehicleSkinChanged
                {
                    currentVehicle = currentVehicle,
                    prevBody = prevBody
                });
            }
            else if (livery == LiverySlot.Null)
            {
                // This reset branch restores the defaults without clearing the body, unlike the
                // branch above.
                currentVehicle.CurrentLivery = GetCurrentVehicleTemplate().defaultLivery;
                currentVehicle.CurrentSkin = GetCurrentVehicleTemplate().GetDefaultSkinId();
                upgradeBus.Fire(new CurrentVehicleSkinChanged
                {
                    currentVehicle = currentVehicle,
                    prevBody = prevBody
                });
            }
        }
    }

    /// <summary>
    /// A null skin means revert to skin id 0; whether it gets past the check depends on
    /// IsSkinUnlocked's handling of null. Choosing the skin that is already active does nothing.
    /// Only a non-null skin clears the attached body, and the change event is fired in both cases.
    /// </summary>
    public void SetActiveSkin(SkinConfig skin)
    {
        uint newSkinId = skin != null ? skin.id : 0;
        
        if (Profile.Skins.IsSkinUnlocked(skin) && newSkinId != currentVehicle.CurrentSkin)
        {
            //Save previous body to reattach, in case it was removed by the new skin
            VehicleBodyConfig prevBody = VehicleUtil.GetVehicleBodyConfig(currentVehicle);

            //Set body to null before any change
            if (skin != null)
            {
                UnsetBodyIfThereIsOne();
                currentVehicle.CurrentSkin = skin.id;
            }
            else
            {
                currentVehicle.CurrentSkin = 0;
            }

            upgradeBus.Fire(new CurrentVehicleSkinChanged
            {
                currentVehicle = currentVehicle,
                prevBody = prevBody
            });
        }
    }

    /// <summary>
    /// Clears the body without firing an event or marking the profile dirty; its callers fire
    /// CurrentVehicleSkinChanged with the captured previous body.
    /// </summary>
    private void UnsetBodyIfThereIsOne()
    {
        if (currentVehicle.CurrentBody != 0)
        {
            currentVehicle.CurrentBody = 0;
        }
    }

    /// <summary>
    /// Returns null when there is no current vehicle. When the stored id is 0 or unknown it falls
    /// back to the template's defaultSkin, which may itself be null.
    /// </summary>
    public SkinConfig GetActiveSkin()
    {
        SkinConfig activeSkin = null;
        if (currentVehicle != null)
        {
            activeSkin = GameConfigHandler.Instance.Data.GetSkinConfigById(currentVehicle.CurrentSkin);

            //DEFAULT SKIN
            if (activeSkin == null)
            {
                activeSkin = GetCurrentVehicleTemplate().defaultSkin;
            }
        }

        return activeSkin;
    }

    /// <summary>
    /// Needs a current vehicle. A Null livery falls back to the template's default when the
    /// template is found.
    /// </summary>
    public LiverySlot GetActiveLivery()
    {
        LiverySlot livery = currentVehicle.CurrentLivery;
        if (livery == LiverySlot.Null)
        {
            VehicleTemplate template = GetCurrentVehicleTemplate();
            if (template != null)
            {
                livery = template.defaultLivery;
            }
        }

        return livery;
    }

    public enum FitBodyResult
    {
        Success,
        Error_NoCurrentVehicle,
        Error_BodyAlreadyAttachedToAnotherVehicle,
        Error_CantAffordAttachment
    }

    /// <summary>
    /// A null bodyConfig means unequip. The checks are a current vehicle, the attachment cost, and
    /// exclusivity across every vehicle, the current one included, so a body already on the current
    /// vehicle is also rejected with Error_BodyAlreadyAttachedToAnotherVehicle. A Real attach
    /// spends the cost, then SetCurrentBody fires BodyAttachedEvent and marks the profile dirty.
    /// </summary>
    public FitBodyResult AttachBody(VehicleBodyConfig bodyConfig, OpTypes opType = OpTypes.Real)
    {
        if (currentVehicle == null) return FitBodyResult.Error_NoCurrentVehicle;

        if (bodyConfig != null)
        {
            if(bodyConfig.attachmentCost != null && !Profile.Resources.CanAfford(bodyConfig.attachmentCost)) return FitBodyResult.Error_CantAffordAttachment;

            //A body can only be attached to one vehicle at a time
            foreach (VehicleProfileTO vehicle in Vehicles)
            {
                if (vehicle.CurrentBody == bodyConfig.id)
                    return FitBodyResult.Error_BodyAlreadyAttachedToAnotherVehicle;
            }

            if (opType == OpTypes.Real)
            {
                Profile.Resources.Spend(bodyConfig.attachmentCost, RewardTerminal.GARAGE);
                
                //Set the body if their are no prerequisites, can afford and it is not attached to another vehicle
                SetCurrentBody(currentVehicle, bodyConfig);

                PangolinAnalytics.TrackIGPurchase("equip_" + bodyConfig.id, "Body", bodyConfig.attachmentCost);
            }
        }
        else
        {
            if (opType == OpTypes.Real)
            {
                // Tracked before clearing, so the reported id is the body being removed.
                PangolinAnalytics.TrackIGPurchase("unequip_" + currentVehicle.CurrentBody, "Body", null);
                
                SetCurrentBody(currentVehicle, null);
            }
        }

        return FitBodyResult.Success;
    }

    /// <summary>
    /// Returns null when there is no current vehicle; what id 0 resolves to depends on the config
    /// lookup.
    /// </summary>
    public VehicleBodyConfig GetActiveBody()
    {
        VehicleBodyConfig bodyConfig = null;
        if (currentVehicle != null)
        {
            bodyConfig = GameConfigHandler.Instance.Data.GetVehicleBodyConfigById(currentVehicle.CurrentBody);
        }

        return bodyConfig;
    }

    //This function sets the body for debugging purposes or for other more displaced placements.
    public void SetCurrentBody(VehicleBodyConfig bodyConfig)
    {
        SetCurrentBody(currentVehicle, bodyConfig);
    }

    // This needs to be private, cannot set a body to a vehicle that is not the current
    private void SetCurrentBody(VehicleProfileTO vehicleProfileTo, VehicleBodyConfig bodyConfig)
    {
        if (vehicleProfileTo != null)
        {
            VehicleBodyConfig previousBodyConfig = GetActiveBody();
            vehicleProfileTo.CurrentBody = bodyConfig != null ? bodyConfig.id : 0;
            upgradeBus.Fire(new BodyAttachedEvent
            {
                profileVehicleTo = vehicleProfileTo,
                previousBodyConfig = previousBodyConfig,
                bodyConfig = bodyConfig,
                vehicleTemplate = VehicleUtil.GetVehicleTemplate(vehicleProfileTo)
            });
            Profile.MarkDirty();
        }
    }

    /// <summary>
    /// Clears bodyId from every vehicle holding it and marks the profile dirty once per match. Only
    /// the current vehicle gets a BodyAttachedEvent. The config is looked up before the loop, so
    /// previousBodyConfig is filled in even after the id has been cleared.
    /// </summary>
    public void RemoveBody(uint bodyId)
    {
        VehicleBodyConfig body = GameConfigHandler.Instance.Data.GetVehicleBodyConfigById(bodyId);
        foreach (VehicleProfileTO vehicle in Vehicles)
        {
            if (vehicle.CurrentBody == bodyId)
            {
                vehicle.CurrentBody = 0;
                if (vehicle == currentVehicle)
                {
                    upgradeBus.Fire(new BodyAttachedEvent
                    {
                        bodyConfig = null,
                        vehicleTemplate = VehicleUtil.GetVehicleTemplate(currentVehicle),
                        previousBodyConfig = body,
                        profileVehicleTo = vehicle
                    });
                }
                Profile.MarkDirty();
            }
        }
    }

    /// <summary>
    /// bodyConfig must be non-null because its id is read. Every vehicle holding the body, the
    /// current one included, is detached first so that AttachBody's exclusivity check passes. Each
    /// detach goes through SetCurrentBody, which fires BodyAttachedEvent and marks the profile
    /// dirty. The Real AttachBody call then charges attachmentCost again, and its result is
    /// discarded.
    /// </summary>
    public void ReattachBody(VehicleBodyConfig bodyConfig)
    {
        //Remove it from the other vehicle, this is done here silently.
        foreach (VehicleProfileTO vehicle in Vehicles)
        {
            if (vehicle.CurrentBody == bodyConfig.id)
            {
                SetCurrentBody(vehicle, null);
            }
        }
        //This function will reattach it to the app.CurrentVehicle and fire required events
        AttachBody(bodyConfig);
    }

    /// <summary>
    /// Uses only Fake calls, so nothing changes. It counts the player vehicles that could be
    /// unlocked now, plus, for the current vehicle only, each slot that could be unlocked and each
    /// slot that could be levelled. A slot counts at most once, because an unlock needs the slot
    /// absent and a level-up needs it present. Example: a current vehicle with one affordable
    /// locked slot and two affordable unlocked slots below their cap gives 3. Transformation
    /// vehicles and drones are not counted.
    /// </summary>
    public int HowManyGarageUpgradesCanIDo()
    {
        int upgradesAmount = 0;
        foreach (VehicleTemplate vehicleTemplate in GameConfigHandler.Instance.Data.PlayerVehicleDatabase)
        {
            if (UnlockVehicle(vehicleTemplate, OpTypes.Fake) == UnlockVehicleResult.Success)
            {
                upgradesAmount++;
            }
            if (CurrentVehicle != null && CurrentVehicle.Template == vehicleTemplate.id)
            {
                foreach (ConfigUpgradeItem upgradeItem in vehicleTemplate.upgradeOptions)
                {
                    if (UnlockVehicleUpgrade(vehicleTemplate, upgradeItem.upgradeType, OpTypes.Fake) == UnlockVehicleUpgradeResult.Success)
                    {
                        upgradesAmount++;
                    }
                    if (UpgradeVehicle(vehicleTemplate, upgradeItem.upgradeType, OpTypes.Fake) == UpgradeVehicleResult.Success)
                    {
                        upgradesAmount++;
                    }
                }
            }
        }
        return upgradesAmount;
    }
}
