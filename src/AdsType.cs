/// <summary>
/// Kinds of ad that the IAds contract checks for and plays.
/// </summary>
public enum AdsType {
    RewardedVideo,
    Interstitial
}
