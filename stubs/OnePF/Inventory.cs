// Stand-in for the OpenIAB billing plugin's Inventory (OnePF): what the store answered to a
// query: the details of the products it knows and the purchases it holds for the player.
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		readonly Dictionary<string, SkuDetails> skuDetails = new Dictionary<string, SkuDetails>();
		readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

		internal Inventory(IEnumerable<SkuDetails> details, IEnumerable<Purchase> purchases)
		{
			foreach (SkuDetails detail in details)
			{
				this.skuDetails[detail.Sku] = detail;
			}
			foreach (Purchase purchase in purchases)
			{
				this.purchases[purchase.Sku] = purchase;
			}
		}

		/// <summary>The store's details of the product, or null when the store does not know it.</summary>
		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails details;
			return this.skuDetails.TryGetValue(sku, out details) ? details : null;
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(this.purchases.Values);
		}
	}
}
