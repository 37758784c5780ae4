using Logic.Requirements;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// An onboarding flow and when it applies.
	/// </summary>
	public class OnboardingFlowTemplate
	{
		public string id;
		/// <summary>
		/// Run one at a time, in order.
		/// </summary>
		public TutorialPhaseTemplate[] phases;
		public Requirement[] requirements;
		public StatCondition[] conditions;
	}
}
