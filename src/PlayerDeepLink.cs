using System;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part that remembers the deep links the player has followed.
/// </summary>
public class PlayerDeepLink : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerDeepLink(PlayerProfile profile)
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
