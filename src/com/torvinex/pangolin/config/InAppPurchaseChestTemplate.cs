namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A chest bought with real money through a store product.
	/// </summary>
	public class InAppPurchaseChestTemplate
	{
		public string id;
		public string sku_id;
		/// <summary>
		/// The product named by sku_id.
		/// </summary>
		public InAppPurchaseSkuTemplate sku;
		public string chest_id;
		/// <summary>
		/// The chest named by chest_id.
		/// </summary>
		public ChestTemplate chest;
	}
}
