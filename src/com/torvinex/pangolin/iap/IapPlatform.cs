/*
 * Maps the store abstraction to Google Play: SKUs come from each template's Google Play field, and
 * the store id and store type both name Google Play.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using OnePF;

namespace com.torvinex.pangolin.iap {
	public class IapPlatform : IIapPlatform {
		public string GetPlatformSku(InAppPurchaseSkuTemplate sku) {
			return sku.googlePlaySku;
		}

		public string GetStoreId() {
			return OpenIAB_Android.STORE_GOOGLE;
		}

		public string GetStorePublicKey() {
			return "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		}

		public StoreType GetStoreType() {
			return StoreType.GooglePlay;
		}
	}
}
