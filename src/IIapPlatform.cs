/*
 * Supplies a store's type, id and public key, and maps SKU templates to store SKU strings.
 */
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

internal interface IIapPlatform {
    StoreType GetStoreType();
    string GetStoreId();
    string GetStorePublicKey();
    string GetPlatformSku(InAppPurchaseSkuTemplate sku);
}
