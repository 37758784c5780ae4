namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A store product, under its id in each store.
	/// </summary>
	public class InAppPurchaseSkuTemplate
	{
		public string id;
		public string appStoreSku;
		public string googlePlaySku;
		/// <summary>
		/// Nominal price in US cents, for analytics.
		/// </summary>
		public int nominalUsdCentsValue;
	}
}
