// Stand-in for the OpenIAB billing plugin's OpenIABEventManager (OnePF): the events by which the
// store answers the calls made on OpenIAB.
using System;

namespace OnePF
{
	/// <summary>
	/// This class is static here; the plugin's class is a MonoBehaviour that receives the store's
	/// messages as strings.
	/// </summary>
	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported()
		{
			if (billingSupportedEvent != null) billingSupportedEvent();
		}

		internal static void BillingNotSupported(string error)
		{
			if (billingNotSupportedEvent != null) billingNotSupportedEvent(error);
		}

		internal static void QueryInventorySucceeded(Inventory inventory)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
		}

		internal static void QueryInventoryFailed(string error)
		{
			if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error);
		}

		internal static void PurchaseSucceeded(Purchase purchase)
		{
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		}

		internal static void PurchaseFailed(int errorCode, string error)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, error);
		}

		internal static void ConsumePurchaseSucceeded(Purchase purchase)
		{
			if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
		}

		internal static void ConsumePurchaseFailed(string error)
		{
			if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
		}
	}
}
