namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A buff the player holds: its tag and its bonuses.
	/// </summary>
	public class PlayerBuffTemplate
	{
		public Tag Tag;
		public int RaceAmountLimit;
		public int EndOfRacePremiumBonusPercent;
		public int EndOfRaceSoftCurrency1BonusPercent;
		public int EndOfRaceXPBonusPercent;
		public int KeyRechargeRateBonusPercent;
	}
}
