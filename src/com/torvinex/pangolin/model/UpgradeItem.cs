using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// An unlocked upgrade of an owned vehicle or drone. A missing entry means not unlocked.
	/// </summary>
	public class UpgradeItem : ProtoItem
	{
		public int level;
		public UpgradeType upgradeType;
		public int stars;
	}
}
