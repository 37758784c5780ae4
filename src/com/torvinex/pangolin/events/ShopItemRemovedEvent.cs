/*
 * Event payload carrying the id of a shop item that was removed.
 */
namespace com.torvinex.pangolin.events
{
	public struct ShopItemRemovedEvent
	{
		public string shopItemId;
	}
}
