using System;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the player's Apple Music link and its stats.
/// </summary>
public class PlayerAppleMusic : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerAppleMusic(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// Writes the music stats once every part has loaded.
	/// </summary>
	public void InitMusicStats()
	{
		throw new NotImplementedException();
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
