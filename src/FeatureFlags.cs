/*
 * Answers whether named features are switched on. It reads flag records from the game config and,
 * for flags with a requirement, tests that requirement against the current player profile. Each
 * property passes a flag id to CheckFlag, which looks the flag up in GameConfigHandler's data and
 * then calls the profile-aware overload. Nothing is cached, so every read reflects the config and
 * profile at that moment. A flag reads as off when no config handler exists yet, when the id is
 * unknown, when the flag is disabled, or when it has a requirement and there is no profile or the
 * requirement fails.
 */
using com.torvinex.pangolin.config;
using Logic.Requirements;

public static class FeatureFlags
{
    /// <summary>
    /// Flag ids as they are looked up in the config's feature flag database; a few properties below
    /// pass their id inline instead.
    /// </summary>
    private const string TransformationsFlag = "feature-transformations";
    private const string BossesFlag = "feature-bosses";
    private const string RivalsFlag = "feature-rivals";
    private const string VideoAdsFlag = "feature-videoads";
    private const string RandomLoadingScreensFlag = "feature-randomloadingscreens";
    private const string RecoveryCodeFlag = "feature-recoverycodes";
    private const string LiveEventsFlag = "feature-live-events";
    private const string FuelSoftCapFlag = "feature-fuelsoftcap";
    private const string TopLeaderboardFlag = "feature-topleaderboard";
    private const string MonotonicClockFlag = "feature-monotonic-clock";
    private const string CrewsFlag = "feature-crews";
    private const string ExternalPromotedIAPFlag = "feature-externalPromotedIAP";
    private const string UnityAdsInsteadOfFyberFlag = "feature-unityads-instead-of-fyber";

    public static bool Transformations
    {
        get { return CheckFlag(TransformationsFlag); }
    }

    public static bool Bosses
    {
        get { return CheckFlag(BossesFlag); }
    }

    public static bool Rivals
    {
        get { return CheckFlag(RivalsFlag); }
    }


    public static bool VideoAds
    {
        get { return CheckFlag(VideoAdsFlag); }
    }

    public static bool UnityAdsInsteadOfFyber
    {
        get { return CheckFlag(UnityAdsInsteadOfFyberFlag); }
    }


    public static bool RandomLoadingScreens
    {
        get { return CheckFlag(RandomLoadingScreensFlag); }
    }

    public static bool AnimatedLeaderboard
    {
        get { return CheckFlag("feature-animated-leaderboard"); }
    }

    public static bool RecoveryCodes
    {
        get { return CheckFlag(RecoveryCodeFlag); }
    }

    public static bool LiveEvents
    {
        get { return CheckFlag(LiveEventsFlag); }
    }

    public static bool FuelSoftCap
    {
        get { return CheckFlag(FuelSoftCapFlag); }
    }

    public static bool TopLeaderboard
    {
        get { return CheckFlag(TopLeaderboardFlag); }
    }

    public static bool MonotonicClock
    {
        get { return CheckFlag(MonotonicClockFlag); }
    }

    public static bool RateGameInstant
    {
        get { return CheckFlag("feature-rategameinstant"); }
    }
    
    public static bool Crews
    {
        get { return CheckFlag(CrewsFlag); }
    }

    public static bool ExternalPromotedIAP
    {
        get { return CheckFlag(ExternalPromotedIAPFlag); }
    }

    public static bool RaceBoosts
    {
        get { return CheckFlag("feature-raceboosts"); }
    }

    public static bool OnlineRequired
    {
        get { return CheckFlag("feature-online"); }
    }

    public static bool BackgroundBlur
    {
        get { return CheckFlag("feature-backgroundblur"); }
    }

    public static bool RaceShadows
    {
        get { return CheckFlag("feature-race-shadows"); }
    }

    /// <summary>
    /// Checks InstanceNoCreate so that asking for a flag before the config handler exists returns
    /// false instead of creating the handler as a side effect. An id missing from the database
    /// gives a null flag, which reads as false.
    /// </summary>
    public static bool CheckFlag(string flagId)
    {
        if (GameConfigHandler.InstanceNoCreate == null)
        {
            return false;
        }
        var flag = GameConfigHandler.Instance.Data.GetFeatureFlagDatabaseById(flagId);
        return CheckFlag(flag);
    }

    /// <summary>
    /// Uses the running app's profile when there is one; with no app, requirement-gated flags read
    /// as false.
    /// </summary>
    public static bool CheckFlag(FeatureFlag flag)
    {
        return CheckFlag(flag, App.Instance != null ? App.Instance.Profile : null);
    }

    /// <summary>
    /// An enabled flag with no requirement is true even without a profile. The requirement is only
    /// evaluated for enabled flags, so a disabled flag with a requirement is false without calling
    /// Requirements at all.
    /// </summary>
    private static bool CheckFlag(FeatureFlag flag, PlayerProfile profile)
    {
        if (flag == null)
        {
            return false;
        }
        bool enabled = flag.enabled;
        if (enabled && flag.requirement != null)
        {
            enabled = profile != null && Requirements.IsValid(flag.requirement, profile, null);
        }
        return enabled;
    }
}
