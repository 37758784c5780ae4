using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// One saved stat value.
	/// </summary>
	public class StatEntryTO : ProtoItem
	{
		public StatType Stat;
		public long Amount;
	}
}
