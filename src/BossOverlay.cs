/// <summary>
/// The race overlay shown when a boss appears.
/// </summary>
public class BossOverlay : OverlayWidget
{
}
