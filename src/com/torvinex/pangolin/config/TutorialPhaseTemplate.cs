namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A tutorial phase.
	/// </summary>
	public class TutorialPhaseTemplate
	{
	}
}
