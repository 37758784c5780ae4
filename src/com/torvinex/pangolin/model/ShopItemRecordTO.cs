using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// The saved state of one shop item: when it was shown (DateTime.ToBinary) and which IAP chest
	/// it offers.
	/// </summary>
	public class ShopItemRecordTO : ProtoItem
	{
		public string shopItemId;
		public long showDate;
		public int chestIndex;
		public bool removedBecausePurchased;
	}
}
