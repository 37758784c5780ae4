/*
 * Event payload identifying a consumed purchase by its chest, shop item and SKU ids.
 */
namespace com.torvinex.pangolin.events
{
	public struct PurchaseConsumedEvent
	{
		public string chestId;

		public string shopItemId;

		public string skuId;
	}
}
