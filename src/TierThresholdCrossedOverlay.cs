/// <summary>
/// The race overlay shown when the player's score crosses a holiday reward tier.
/// </summary>
public class TierThresholdCrossedOverlay : OverlayWidget
{
}
