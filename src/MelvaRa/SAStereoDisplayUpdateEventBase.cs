namespace MelvaRa
{
	/// <summary>
	/// Base of the display updates the stereo sends to its view (iStereoUI.UpdateDisplay).
	/// </summary>
	public class SAStereoDisplayUpdateEventBase
	{
	}
}
