using System;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for moves of the account between devices.
/// </summary>
public class PlayerAccountMigrations : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerAccountMigrations(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// When the account may next be moved, from the times of its earlier moves.
	/// </summary>
	public static DateTime GetTimeMigrationAllowed(long[] migrations)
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
