/// <summary>
/// The race overlay shown when the player's vehicle transforms.
/// </summary>
public class TransformationOverlay : OverlayWidget
{
}
