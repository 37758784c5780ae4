using System;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's progress through the onboarding flows.
/// </summary>
public class PlayerOnboarding : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerOnboarding(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void Dispose()
	{
		throw new NotImplementedException();
	}
}
