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
	/// How many moves an account may make within MigrationPeriod.
	/// </summary>
	public const int MigrationsAllowedInPeriod = 2;

	public static readonly TimeSpan MigrationPeriod = TimeSpan.FromDays(30);

	/// <summary>
	/// When the account may next be moved (UTC), from the times of its earlier moves (unix
	/// milliseconds): at once while it made fewer than MigrationsAllowedInPeriod, else once the
	/// earliest of its last MigrationsAllowedInPeriod moves is MigrationPeriod old.
	/// </summary>
	public static DateTime GetTimeMigrationAllowed(long[] migrations)
	{
		if (migrations == null || migrations.Length < MigrationsAllowedInPeriod)
		{
			return DateTime.MinValue;
		}
		long[] sorted = (long[])migrations.Clone();
		Array.Sort(sorted);
		return DateUtils.UnixMsToDateTime(sorted[sorted.Length - MigrationsAllowedInPeriod]) + MigrationPeriod;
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
