/// <summary>
/// The race overlay shown when the league room's boss appears.
/// </summary>
public class LeagueBossOverlay : OverlayWidget
{
}
