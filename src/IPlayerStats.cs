using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for counted stats. Add, Set and Get take a stat type, and reads default to the
/// General scope.
/// </summary>
public interface IPlayerStats : IProfileComponent
{
    DateTime PreviousLoginTime { get; }
    PurchaseDayStat LastPurchaseStat { get; }
    DateTime LastPurchaseDay { get; }
    void Add( StatType stat, long amount = 1, Predicate<long> predicate = null );
    /// <summary>
    /// With additive true, Set is told to add rather than overwrite. The optional predicate
    /// receives the long value.
    /// </summary>
    void Set( StatType stat, long amount, Predicate<long> predicate = null, bool additive = false );
    long Get( StatType stat, StatScopeType scope = StatScopeType.General );
    /// <summary>
    /// Defaults to And, so every condition must pass unless another test type is given.
    /// </summary>
    bool CheckConditions( StatCondition[] conditions, PlayerStats.TestTypes testTypes = PlayerStats.TestTypes.And );
    void AddScope( StatScopeType scope );
    void RemoveScope( StatScopeType scope );
    bool CheckCondition( StatCondition condition );
    void RegisterLoginTime( DateTime dt );
    long[] GetLastLoginTimes();
    /// <summary>
    /// The amount is in whole US cents, so 4.99 dollars is passed as 499.
    /// </summary>
    void AddToPurchaseDayStat( int usdCentsValue );
    void SetupHolidayState( HolidayState state );
}
