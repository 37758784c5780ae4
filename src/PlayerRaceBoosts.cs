using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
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
		throw new NotImplementedException();
	}

	public void ToggleBoost(RaceBoostTemplate template)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// True when the boost counted in this resource is selected.
	/// </summary>
	public bool IsSelectedByQuantityResource(ResourceType quantityResource)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Applies the selected boosts as a race starts.
	/// </summary>
	public void ApplySelectedBoosts(GameSessionModel gameSession)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Applies the selected boosts again after a continue.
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
