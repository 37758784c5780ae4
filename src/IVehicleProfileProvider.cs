using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.model.profile;
using com.torvinex.pangolin.network;
using UnityEngine;

/// <summary>
/// Contains all calls related to the concept of vehicles. This includes a record of all the player's owned vehicles, the currently selected vehicle, and some convenience methods for checking garage state, event membership, etc.
/// Also vends an event bus for vehicle upgrade things. (autopilot time unlock here)
/// </summary>
public interface IVehicleProfileProvider
{	
    /// <summary>
    /// The current selected (active, from last game, etc) vehicle profile
    /// </summary>
    VehicleProfileTO CurrentVehicle { get; }

	/// <summary>
	/// Bus for vehicle upgrade messages.
	/// </summary>
	EventBus UpgradeBus { get; }

    /// <summary>
    /// Get or create the vehicle profile for a vehicle. Check the owned flag if you're not sure they own it yet. The objective template has a form of this method with objective type checking, that one will tell you more details.
    /// </summary>
    VehicleProfileTO GetVehicleTo(VehicleTemplate template);

	/// <summary>
	/// Counts the garage upgrades that are possible right now.
	/// </summary>
	int HowManyGarageUpgradesCanIDo();
}
