/// <summary>
/// The race overlay shown when a rival comes into reach.
/// </summary>
public class RivalAppearsOverlay : OverlayWidget
{
}
