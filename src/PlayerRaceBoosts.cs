using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the race boosts chosen before a race.
/// </summary>
public class PlayerRaceBoosts : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<string> selectedBoosts = new List<string>();
	private readonly List<RaceBoostTemplate> appliedBoosts = new List<RaceBoostTemplate>();

	public PlayerRaceBoosts(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public bool IsSelected(RaceBoostTemplate template)
	{
		return template != null && selectedBoosts.Contains(template.id);
	}

	/// <summary>
	/// Selects the boost, or deselects it when selected, and fires RaceBoostSelected.
	/// </summary>
	public void ToggleBoost(RaceBoostTemplate template)
	{
		bool isSelected = !selectedBoosts.Remove(template.id);
		if (isSelected)
		{
			selectedBoosts.Add(template.id);
		}
		profile.EventBus.Fire(new RaceBoostSelected {template = template, isSelected = isSelected});
		profile.MarkDirty();
	}

	/// <summary>
	/// True when the boost counted in this resource is selected.
	/// </summary>
	public bool IsSelectedByQuantityResource(ResourceType quantityResource)
	{
		foreach (RaceBoostTemplate template in GameConfigHandler.Instance.Data.RaceBoostTemplates ?? new RaceBoostTemplate[0])
		{
			if (template != null && template.quantityCurrency == quantityResource && IsSelected(template))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the selected boosts as a race starts: each enabled one with a buff that the player
	/// holds one of uses it up and puts its buff on the player's vehicle.
	/// </summary>
	public void ApplySelectedBoosts(GameSessionModel gameSession)
	{
		appliedBoosts.Clear();
		foreach (RaceBoostTemplate template in GameConfigHandler.Instance.Data.RaceBoostTemplates ?? new RaceBoostTemplate[0])
		{
			if (template == null || !template.enabled || template.buff == null || !IsSelected(template) || !profile.Resources.CanAfford(template.quantityCurrency, 1))
			{
				continue;
			}
			profile.Resources.Spend(template.quantityCurrency, 1, RewardTerminal.DefaultRaceReward);
			appliedBoosts.Add(template);
			gameSession.ActiveVehicle.Buffs.AddBuff(template.buff);
		}
	}

	/// <summary>
	/// Puts the buffs of the boosts used at the race's start on the vehicle spawned by a continue,
	/// without using up more boosts.
	/// </summary>
	public void ApplySelectedBoostsForContinue(GameSessionModel gameSession)
	{
		foreach (RaceBoostTemplate template in appliedBoosts)
		{
			gameSession.ActiveVehicle.Buffs.AddBuff(template.buff);
		}
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		selectedBoosts.Clear();
		selectedBoosts.AddRange(userProfile.SelectedRaceBoosts);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.SelectedRaceBoosts = selectedBoosts.ToArray();
	}

	public void Dispose()
	{
	}
}
