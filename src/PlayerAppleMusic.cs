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
	/// Writes the music stats once every part has loaded. The stat list has no music stats, so
	/// there is nothing to write.
	/// </summary>
	public void InitMusicStats()
	{
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		// The Apple Music link lives on the device (SAAppleMusic), so this part saves nothing of its own.
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		// The Apple Music link lives on the device (SAAppleMusic), so this part saves nothing of its own.
	}

	public void Dispose()
	{
	}
}
