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
	/// Applies the selected boosts as a race starts (the boosts' effect in the race: issue 7).
	/// </summary>
	public void ApplySelectedBoosts(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Applies the selected boosts again after a continue (issue 7).
	/// </summary>
	public void ApplySelectedBoostsForContinue(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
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
