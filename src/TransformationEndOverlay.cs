/// <summary>
/// The race overlay shown when a transformation ends.
/// </summary>
public class TransformationEndOverlay : OverlayWidget
{
}
