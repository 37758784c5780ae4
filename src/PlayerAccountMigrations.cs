using System;
using System.Collections.Generic;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for moves of the account between devices.
/// </summary>
public class PlayerAccountMigrations : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<long> migrations = new List<long>();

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
		migrations.Clear();
		migrations.AddRange(userProfile.AccountMigrations);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.AccountMigrations = migrations.ToArray();
	}

	public void Dispose()
	{
	}
}
