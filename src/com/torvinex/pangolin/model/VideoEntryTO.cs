using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// A triggered video event: its kind, its template id and, when it has a timer, its end time.
	/// </summary>
	public class VideoEntryTO : ProtoItem
	{
		public VideoEventType Event;
		public string ActiveEvent;
		public bool HasTimer;
		public int UnixEventEndSecs;
	}
}
