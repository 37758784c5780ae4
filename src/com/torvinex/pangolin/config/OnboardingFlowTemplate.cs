using Logic.Requirements;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// An onboarding flow and when it applies.
	/// </summary>
	public class OnboardingFlowTemplate
	{
		public Requirement[] requirements;
		public StatCondition[] conditions;
	}
}
