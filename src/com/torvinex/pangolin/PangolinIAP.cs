using System;
using com.torvinex.pangolin.config;
using OnePF;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// The game's store purchases over the billing platform: prices, purchases and the purchases
	/// promoted from outside the game.
	/// </summary>
	public static class PangolinIAP
	{
		/// <summary>Fired when the store's prices have arrived or changed.</summary>
		public static event Action PricesUpdated;

		public static void Initialise()
		{
			throw new NotImplementedException();
		}

		public static void TriggerExternalPurchasesIfNecessary()
		{
			throw new NotImplementedException();
		}

		public static string GetPriceStr(InAppPurchaseSkuTemplate sku)
		{
			throw new NotImplementedException();
		}

		public static SkuDetails GetSkuDetails(InAppPurchaseChestTemplate chest)
		{
			throw new NotImplementedException();
		}

		public static void StartPurchase(InAppPurchaseChestTemplate chest, string trafficSource, ShopItemTemplate shopItem, bool triggeredExternally)
		{
			throw new NotImplementedException();
		}
	}
}
