// Stand-in for the OpenIAB billing plugin's OpenIAB (OnePF): the store cannot be had here. Billing
// starts and answers at once through OpenIABEventManager: the store knows no product details and
// holds no purchases, and every purchase fails unpaid. Only a test's own call to PayNextPurchase
// makes the next purchase go through; the store then holds it until it is consumed.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public static class OpenIAB
	{
		/// <summary>The error code of a purchase the player did not pay for.</summary>
		public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

		static readonly Dictionary<string, string> storeSkus = new Dictionary<string, string>();
		static readonly List<Purchase> purchases = new List<Purchase>();
		static Options options;
		static bool payNextPurchase;
		static int orderCount;

		/// <summary>Maps the game's id of a product to its id in the named store.</summary>
		public static void mapSku(string sku, string storeName, string storeSku)
		{
			storeSkus[sku] = storeSku;
		}

		/// <summary>Starts billing with the options; answers billingSupportedEvent.</summary>
		public static void init(Options options)
		{
			OpenIAB.options = options;
			Logger.InfoCh("iap", "OpenIAB init (stand-in: nothing is paid) stores=", string.Join(",", options.prefferedStoreNames));
			OpenIABEventManager.BillingSupported();
		}

		/// <summary>Asks the store about the products; answers queryInventorySucceededEvent.</summary>
		public static void queryInventory(string[] skus)
		{
			if (options == null)
			{
				OpenIABEventManager.QueryInventoryFailed("billing not started");
				return;
			}
			OpenIABEventManager.QueryInventorySucceeded(new Inventory(new SkuDetails[0], purchases));
		}

		/// <summary>
		/// Buys the product: fails unpaid (purchaseFailedEvent) unless a test called
		/// PayNextPurchase, when the purchase succeeds and the store holds it.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (options == null || !payNextPurchase)
			{
				Logger.InfoCh("iap", "OpenIAB purchase", sku, "failed: not paid");
				OpenIABEventManager.PurchaseFailed(BILLING_RESPONSE_RESULT_USER_CANCELED, "Purchase not paid");
				return;
			}

			payNextPurchase = false;
			orderCount++;
			var purchase = new Purchase
			{
				Sku = sku,
				OrderId = "stand-in-order-" + orderCount,
				AppstoreName = options.prefferedStoreNames.Length > 0 ? options.prefferedStoreNames[0] : null,
				DeveloperPayload = developerPayload,
				Token = "stand-in-token-" + orderCount,
			};
			purchases.Add(purchase);
			Logger.InfoCh("iap", "OpenIAB purchase", sku, "paid by the test hook, order", purchase.OrderId);
			OpenIABEventManager.PurchaseSucceeded(purchase);
		}

		/// <summary>
		/// Uses up a purchase the store holds (so it can be bought again); answers
		/// consumePurchaseSucceededEvent, or consumePurchaseFailedEvent when the store holds no such
		/// purchase.
		/// </summary>
		public static void consumeProduct(Purchase purchase)
		{
			if (!purchases.Remove(purchase))
			{
				OpenIABEventManager.ConsumePurchaseFailed("Purchase not held: " + purchase.OrderId);
				return;
			}
			OpenIABEventManager.ConsumePurchaseSucceeded(purchase);
		}

		/// <summary>For tests only: the next purchaseProduct succeeds as if paid.</summary>
		public static void PayNextPurchase()
		{
			payNextPurchase = true;
		}
	}
}
