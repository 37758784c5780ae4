using Logic.Requirements;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// An item of the shop: what it costs, what it gives and when it shows.
	/// </summary>
	public class ShopItemTemplate
	{
		public string Id;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string Name;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string Description;
		public string MoreInfoText_id;
		/// <summary>
		/// Sprite path.
		/// </summary>
		public string Image;
		/// <summary>
		/// Path of the shop item prefab.
		/// </summary>
		public string Prefab;
		public int Order;
		public int NumPerRow;
		/// <summary>
		/// Chance of being picked as a time-limited item.
		/// </summary>
		public float Weighting;
		/// <summary>
		/// Seconds a time-limited item stays; 0 means it is not time-limited.
		/// </summary>
		public int Duration;
		public Resource Cost;
		public ChestTemplate Chest;
		public InAppPurchaseChestTemplate[] IapChest = new InAppPurchaseChestTemplate[0];
		public Requirement[] VisibleRequirement;
		public Requirement[] UnlockedRequirement;
		/// <summary>
		/// Shown in the main shop.
		/// </summary>
		public bool MainShop;
		/// <summary>
		/// Shown in the holiday shop.
		/// </summary>
		public bool HolidayShop;
		public bool IsSpecialOffer;
		public bool IsInsufficientFundsUpsell;
		public bool IsAppleMusicUpsell;
		public bool IsDroneMenuItem;
		public bool IsPromotedIAP;
		public bool ExcludedFromShop;
		public bool ShowConfirmation;
		/// <summary>
		/// Shows the currency and buff rewards of the chest.
		/// </summary>
		public bool showResources;
		public int MinBoxGacha;
		public int MaxBoxGacha;
		/// <summary>
		/// Body shown on the item.
		/// </summary>
		public VehicleBodyConfig vehicleBodyDisplay;
	}
}
