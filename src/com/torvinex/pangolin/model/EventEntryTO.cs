using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// The player's entry in an event; ActiveEvent is the event template id.
	/// </summary>
	public class EventEntryTO : ProtoItem
	{
		public string ActiveEvent;
	}
}
