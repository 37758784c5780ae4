/*
 * Event payload with the onboarding flow and the tutorial phase that was shown.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct TutorialPhaseShown
	{
		public OnboardingFlowTemplate OnboardingFlowTemplate;
		public TutorialPhaseTemplate TutorialPhaseTemplate;
	}
}
