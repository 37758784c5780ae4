using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// A saved active mission: its template id, its category, the stat value when it started, the
	/// value reached and whether it is done.
	/// </summary>
	public class MissionEntryTO : ProtoItem
	{
		public string Id;
		public MissionCategoryType Category;
		public long Start;
		public long Current;
		public bool Complete;
	}
}
