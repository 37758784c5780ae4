using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.iap;
using OnePF;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// The game's store purchases over the billing platform: prices, purchases and the purchases
	/// promoted from outside the game.
	/// </summary>
	public static class PangolinIAP
	{
		private const string ExternalPurchaseTrafficSource = "external";

		private static readonly IIapPlatform platform = new IapPlatform();

		/// <summary>
		/// The orders already handed to the shop as external purchases in this run.
		/// </summary>
		private static readonly HashSet<string> triggeredExternalOrders = new HashSet<string>();

		private static bool initialised;

		/// <summary>
		/// The store's last answer about the products; null until it has answered.
		/// </summary>
		private static Inventory inventory;

		/// <summary>Fired when the store's prices have arrived or changed.</summary>
		public static event Action PricesUpdated;

		/// <summary>
		/// Starts billing with the platform's store and key, and asks the store about every product
		/// of the config once billing is supported. Later calls (after a restart) do nothing.
		/// </summary>
		public static void Initialise()
		{
			if (initialised)
			{
				return;
			}
			initialised = true;

			OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
			OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
			OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
			OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;

			string storeId = platform.GetStoreId();
			foreach (InAppPurchaseSkuTemplate sku in GetSkuTemplates())
			{
				OpenIAB.mapSku(sku.id, storeId, platform.GetPlatformSku(sku));
			}

			var options = new Options();
			options.storeKeys.Add(storeId, platform.GetStorePublicKey());
			options.prefferedStoreNames = new string[] { storeId };

			Logger.InfoCh("iap", "Initialising billing with store", storeId, platform.GetStoreType());
			OpenIAB.init(options);
		}

		/// <summary>
		/// Hands each purchase that the store holds for a promoted shop item (one bought outside
		/// the game, such as from the store's page) to the shop, to be completed as a purchase
		/// triggered externally. Each order is handed over once a run.
		/// </summary>
		public static void TriggerExternalPurchasesIfNecessary()
		{
			if (inventory == null)
			{
				return;
			}

			foreach (Purchase purchase in inventory.GetAllPurchases())
			{
				ShopItemTemplate shopItem = FindPromotedShopItem(purchase.Sku);
				if (shopItem == null || !triggeredExternalOrders.Add(purchase.OrderId))
				{
					continue;
				}

				Logger.InfoCh("iap", "Triggering external purchase", purchase.Sku, "order", purchase.OrderId, "shop item", shopItem.Id);
				App.Instance.GetCurrentPlayerShop().BuyShopItem(shopItem, OpTypes.Real, ExternalPurchaseTrafficSource, true);
			}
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

		private static InAppPurchaseSkuTemplate[] GetSkuTemplates()
		{
			InAppPurchaseSkuTemplate[] skus = GameConfigHandler.Instance.Data.InAppPurchaseSkuDatabase;
			return skus ?? new InAppPurchaseSkuTemplate[0];
		}

		/// <summary>
		/// The promoted shop item sold through an IAP chest of the product; null when none is.
		/// </summary>
		private static ShopItemTemplate FindPromotedShopItem(string skuId)
		{
			ShopItemTemplate[] shopItems = GameConfigHandler.Instance.Data.ShopItems;
			if (shopItems == null)
			{
				return null;
			}

			foreach (ShopItemTemplate shopItem in shopItems)
			{
				if (!shopItem.IsPromotedIAP || shopItem.IapChest == null)
				{
					continue;
				}
				foreach (InAppPurchaseChestTemplate chest in shopItem.IapChest)
				{
					if (chest != null && chest.sku_id == skuId)
					{
						return shopItem;
					}
				}
			}
			return null;
		}

		private static void OnBillingSupported()
		{
			InAppPurchaseSkuTemplate[] skus = GetSkuTemplates();
			var skuIds = new string[skus.Length];
			for (int i = 0; i < skus.Length; i++)
			{
				skuIds[i] = skus[i].id;
			}

			Logger.InfoCh("iap", "Billing supported, querying", skuIds.Length, "products");
			OpenIAB.queryInventory(skuIds);
		}

		private static void OnBillingNotSupported(string error)
		{
			Logger.WarnCh("iap", "Billing not supported:", error);
		}

		private static void OnQueryInventorySucceeded(Inventory newInventory)
		{
			inventory = newInventory;
			Logger.InfoCh("iap", "Store inventory received", newInventory.GetAllPurchases().Count, "purchases held");
			if (PricesUpdated != null)
			{
				PricesUpdated();
			}
		}

		private static void OnQueryInventoryFailed(string error)
		{
			Logger.WarnCh("iap", "Store inventory query failed:", error);
		}
	}
}
