using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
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

	/// <summary>
	/// True once the player has finished the flow.
	/// </summary>
	public bool HasCompleted(OnboardingFlowTemplate flow)
	{
		return completedFlows.Contains(flow.id);
	}

	/// <summary>
	/// Remembers the flow as finished, so it does not run again; saved at once, in a race too.
	/// </summary>
	public void Complete(OnboardingFlowTemplate flow)
	{
		completedFlows.Add(flow.id);
		profile.MarkDirty(true, false);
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
