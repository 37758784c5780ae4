using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// One owned drone: its template id and unlocked upgrades.
	/// </summary>
	public class DroneProfileTO : ProtoItem
	{
		// Legacy per-drone id; cleared on load.
		public string id;
		public string Template;
		public UpgradeItem[] Upgrades = new UpgradeItem[0];
	}
}
