using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// One owned vehicle: its template id, unlocked upgrades and chosen look.
	/// </summary>
	public class VehicleProfileTO : ProtoItem
	{
		// Legacy per-vehicle id; cleared on load.
		public string id;
		public string Template;
		public UpgradeItem[] Upgrades = new UpgradeItem[0];
		public uint CurrentSkin;
		// Legacy string skin id, converted into CurrentSkin on load.
		public string CurrentSkinOld;
		public LiverySlot CurrentLivery;
		public uint CurrentBody;
	}
}
