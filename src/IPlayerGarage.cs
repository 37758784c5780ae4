/*
 * Garage component of the player profile: it holds the owned vehicle records and drives vehicle
 * and drone unlocks, upgrades, drone star upgrades, body fitting, and livery and skin choice. Most
 * mutating calls return a nested PlayerGarage result type and take an OpTypes that defaults to
 * Real. The validation checks return requirement lists for a vehicle or drone template.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.model.profile;

public interface IPlayerGarage : IProfileComponent, IVehicleProfileProvider, IDisposable {
    List<VehicleProfileTO> Vehicles { get; }
    /// <summary>
    /// Upgrade calls take the UpgradeType to raise and an OpTypes defaulting to Real, and return a
    /// PlayerGarage result.
    /// </summary>
    PlayerGarage.UpgradeVehicleResult UpgradeVehicle(VehicleTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real);
    PlayerGarage.UpgradeDroneResult UpgradeDrone(DroneTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real);
    PlayerGarage.UnlockDroneResult UnlockDrone(DroneTemplate template, OpTypes opType = OpTypes.Real);
    PlayerGarage.SetCurrentVehicleResult SetCurrentVehicle(VehicleProfileTO vehicle, OpTypes opType = OpTypes.Real);
    PlayerGarage.UnlockDroneUpgradeResult UnlockDroneUpgrade(DroneTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real);
    void SetActiveLivery(LiverySlot livery);
    void SetActiveSkin(SkinConfig skin);
    SkinConfig GetActiveSkin();
    PlayerGarage.UnlockVehicleUpgradeResult UnlockVehicleUpgrade(VehicleTemplate template, UpgradeType type, OpTypes opType = OpTypes.Real);
    void SetCurrentBody(VehicleBodyConfig bodyConfig);
    PlayerGarage.UnlockVehicleResult UnlockVehicle(VehicleTemplate template, OpTypes opType = OpTypes.Real);
    PlayerGarage.UpgradeDroneStarsResult UpgradeDroneStars(DroneTemplate template, OpTypes opType = OpTypes.Real);
    PlayerGarage.FitBodyResult AttachBody(VehicleBodyConfig bodyConfig, OpTypes opType = OpTypes.Real);
    /// <summary>
    /// Removal takes a raw body id, while attaching and reattaching take a VehicleBodyConfig.
    /// </summary>
    void RemoveBody(uint bodyId);
    VehicleTemplate GetCurrentVehicleTemplate();
    List<ILegacyVehicleRequirement> CheckVehicleUnlockValidation(VehicleTemplate template);
    int GetStarLevel(DroneTemplate template);
    List<object> CheckDroneUnlockValidation(DroneTemplate template);
    LiverySlot GetActiveLivery();
    void ReattachBody(VehicleBodyConfig bodyConfig);
    /// <summary>
    /// Drone lookup is overloaded by template and by id string.
    /// </summary>
    DroneProfileTO GetDrone(DroneTemplate droneTemplate);
    DroneProfileTO GetDrone(string droneId);
    DroneProfileTO GetRandomDrone();
    void ProcessAutoUnlocks();
}
