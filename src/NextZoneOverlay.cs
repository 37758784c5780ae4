/// <summary>
/// The race overlay shown when the road enters the next zone.
/// </summary>
public class NextZoneOverlay : OverlayWidget
{
}
