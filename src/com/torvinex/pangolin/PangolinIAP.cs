using System;
using System.Collections.Generic;
using System.Globalization;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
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
			OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
			OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
			OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;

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

		/// <summary>
		/// The product's price as the store states it; until the store has told its details, the
		/// nominal US price of the config.
		/// </summary>
		public static string GetPriceStr(InAppPurchaseSkuTemplate sku)
		{
			SkuDetails details = inventory != null ? inventory.GetSkuDetails(sku.id) : null;
			if (details != null)
			{
				return details.CurrencyCode + " " + details.GetPriceValue();
			}
			return (sku.nominalUsdCentsValue / 100m).ToString("$0.00", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The store's details of the chest's product; null until the store has told them.
		/// </summary>
		public static SkuDetails GetSkuDetails(InAppPurchaseChestTemplate chest)
		{
			return inventory != null ? inventory.GetSkuDetails(chest.sku_id) : null;
		}

		/// <summary>
		/// Buys the chest's product from the store. Once the store reports it paid, the purchase is
		/// consumed, and only then is the chest awarded and PurchaseConsumedEvent fired (which
		/// records the purchase). A purchase triggered externally is already held by the store and
		/// is consumed at once.
		/// </summary>
		public static void StartPurchase(InAppPurchaseChestTemplate chest, string trafficSource, ShopItemTemplate shopItem, bool triggeredExternally)
		{
			var pending = new PendingPurchase { Chest = chest, ShopItem = shopItem, TrafficSource = trafficSource };
			pendingPurchases[chest.sku_id] = pending;

			if (triggeredExternally && inventory != null)
			{
				foreach (Purchase purchase in inventory.GetAllPurchases())
				{
					if (purchase.Sku == chest.sku_id)
					{
						Logger.InfoCh("iap", "Consuming external purchase", purchase.Sku, "order", purchase.OrderId);
						OpenIAB.consumeProduct(purchase);
						return;
					}
				}
			}

			Logger.InfoCh("iap", "Starting purchase", chest.sku_id, "chest", chest.chest_id, "shop item", shopItem != null ? shopItem.Id : null, "source", trafficSource);
			OpenIAB.purchaseProduct(chest.sku_id, shopItem != null ? shopItem.Id : string.Empty);
		}

		/// <summary>
		/// A purchase started and not yet consumed or failed.
		/// </summary>
		private class PendingPurchase
		{
			public InAppPurchaseChestTemplate Chest;
			public ShopItemTemplate ShopItem;
			public string TrafficSource;
		}

		/// <summary>
		/// The purchases started, by the game's id of their product.
		/// </summary>
		private static readonly Dictionary<string, PendingPurchase> pendingPurchases = new Dictionary<string, PendingPurchase>();

		private static void OnPurchaseSucceeded(Purchase purchase)
		{
			Logger.InfoCh("iap", "Purchase paid", purchase.Sku, "order", purchase.OrderId);
			OpenIAB.consumeProduct(purchase);
		}

		private static void OnPurchaseFailed(int errorCode, string error)
		{
			Logger.InfoCh("iap", "Purchase failed:", errorCode, error);
			pendingPurchases.Clear();
		}

		/// <summary>
		/// Starts the subscriptions of the consumed product's chest under the purchase's order, from
		/// now on the server's clock (the one their chests are claimed on) for each subscription's
		/// duration, awards the chest (whose own subscription rewards, with no order or times, add
		/// none) and announces it with PurchaseConsumedEvent.
		/// </summary>
		private static void OnConsumePurchaseSucceeded(Purchase purchase)
		{
			PendingPurchase pending;
			if (!pendingPurchases.TryGetValue(purchase.Sku, out pending))
			{
				Logger.WarnCh("iap", "Consumed a purchase that was not started:", purchase.Sku, purchase.OrderId);
				return;
			}
			pendingPurchases.Remove(purchase.Sku);

			PlayerProfile profile = App.Instance.Profile;
			long start = ServerTime.Instance.GetCurrentTimeLongMs();
			if (pending.Chest.chest != null)
			{
				foreach (Reward reward in pending.Chest.chest.GetRewards())
				{
					SubscriptionReward subscription = reward as SubscriptionReward;
					if (subscription != null && subscription.SubscriptionConfig != null)
					{
						profile.Subscriptions.AddSubscription(new SubscriptionReward
						{
							OrderId = purchase.OrderId,
							SubscriptionConfigId = subscription.SubscriptionConfigId,
							SubscriptionConfig = subscription.SubscriptionConfig,
							SubscriptionStartTimestamp = start,
							SubscriptionExpiryTimestamp = start + subscription.SubscriptionConfig.duration * 1000L,
						});
					}
				}
				profile.Rewards.AwardChest(pending.Chest.chest, "IAP", RewardTerminal.Shop, true, true);
			}
			profile.EventBus.Fire(new PurchaseConsumedEvent
			{
				chestId = pending.Chest.chest_id,
				shopItemId = pending.ShopItem != null ? pending.ShopItem.Id : null,
				skuId = pending.Chest.sku_id,
			});
			profile.MarkDirty();
		}

		private static void OnConsumePurchaseFailed(string error)
		{
			Logger.WarnCh("iap", "Consuming the purchase failed:", error);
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
