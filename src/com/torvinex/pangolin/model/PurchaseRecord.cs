using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// How often one shop item or chest has been bought, and when first.
	/// </summary>
	public class PurchaseRecord : ProtoItem
	{
		public string ShopItemId;
		public PurchaseRecordType RecordItemType;
		// Unix milliseconds.
		public long LastPurchaseTs;
		public int PurchaseCount;
	}
}
