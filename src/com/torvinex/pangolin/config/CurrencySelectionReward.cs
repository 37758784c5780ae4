namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A reward that stands for one currency reward per option.
	/// </summary>
	public class CurrencySelectionReward : Reward
	{
		public CurrencySelectionOption[] currencies;
	}
}
