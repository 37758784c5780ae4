using System;
using System.Collections.Generic;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part that remembers the deep links the player has followed.
/// </summary>
public class PlayerDeepLink : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<string> followedDeepLinks = new List<string>();

	public PlayerDeepLink(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// Remembers the link as followed; false when it was followed before.
	/// </summary>
	public bool Follow(string linkref)
	{
		if (followedDeepLinks.Contains(linkref))
		{
			return false;
		}
		followedDeepLinks.Add(linkref);
		profile.MarkDirty();
		return true;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		followedDeepLinks.Clear();
		followedDeepLinks.AddRange(userProfile.FollowedDeepLinks);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.FollowedDeepLinks = followedDeepLinks.ToArray();
	}

	public void Dispose()
	{
	}
}
