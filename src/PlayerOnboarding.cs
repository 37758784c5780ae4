using System;
using System.Collections.Generic;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's progress through the onboarding flows.
/// </summary>
public class PlayerOnboarding : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<string> completedFlows = new List<string>();

	public PlayerOnboarding(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		completedFlows.Clear();
		completedFlows.AddRange(userProfile.CompletedOnboardingFlows);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.CompletedOnboardingFlows = completedFlows.ToArray();
	}

	public void Dispose()
	{
	}
}
