/*
 * Event payload with the onboarding flow and the tutorial phase that finished.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct TutorialPhaseFinished
	{
		public OnboardingFlowTemplate OnboardingFlowTemplate;
		public TutorialPhaseTemplate TutorialPhaseTemplate;
	}
}
