using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// How many items of one chest the player has consumed.
	/// </summary>
	public class ChestItemsConsumedTO : ProtoItem
	{
		public string ChestId;
		public int Count;
	}
}
