namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A tutorial phase: the object on screen that the player is shown and acts on.
	/// </summary>
	public class TutorialPhaseTemplate
	{
		public string name;
		/// <summary>
		/// The name of the active GameObject that the phase points at.
		/// </summary>
		public string objectName;
	}
}
