/// <summary>
/// The race overlay shown when a mission is completed during the race.
/// </summary>
public class MissionCompleteOverlay : OverlayWidget
{
}
