namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// What a purchase record counts purchases of.
	/// </summary>
	public enum PurchaseRecordType
	{
		Chest,
		ShopItem
	}
}
