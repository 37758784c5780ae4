namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// One option of a currency selection reward.
	/// </summary>
	public class CurrencySelectionOption
	{
		public Resource resource;
		public float Multiplier;
	}
}
