/*
 * Event payload with the activated shop item's id and its PlayerShop.
 */
namespace com.torvinex.pangolin.events
{
	public struct ShopItemActivatedEvent
	{
		public string shopItemId;
		public PlayerShop shop;
	}
}
