/// <summary>
/// Defines ad playback outcomes and the ad service contract, whose OnAdResult command carries an
/// AdsType with an AdsResult.
/// </summary>
public enum AdsResult {
    Success,
    Skipped,
    Failed
}

public interface IAds {
    Command<AdsType, AdsResult> OnAdResult { get; }
    void Init(IPangolinCoroutineRunner coroutineRunner);
    void Cleanup();
    bool HasAdAvailable(AdsType type);
    bool PlayAd(AdsType type);
    bool IsPlayingAd(AdsType type);
}
