namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A holiday event with its own races, leaderboard and rewards. Its rewards are shown as coming from
	/// the holiday (PrefabResource and ChestType).
	/// </summary>
	public class HolidayConfig : IRewardsSourceInfo
	{
		public string id;
		/// <summary>
		/// When the holiday is first shown, in Unix milliseconds.
		/// </summary>
		public long showDateMsecs;
		public HolidayFlavour flavour;
		public HolidayMechanics mechanics;
		public HolidayTimings timings;
		/// <summary>
		/// The holiday's own onboarding flow, or null.
		/// </summary>
		public OnboardingFlowTemplate onboardingFlow;

		public string PrefabResource { get; set; }
		public ChestType ChestType { get; set; }
	}
}
