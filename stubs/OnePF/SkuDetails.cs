// Stand-in for the OpenIAB billing plugin's SkuDetails (OnePF): what the store tells of one product.
namespace OnePF
{
	public class SkuDetails
	{
		/// <summary>The game's id of the product.</summary>
		public string Sku { get; set; }

		/// <summary>The store's own JSON for the product (holds price_amount_micros).</summary>
		public string Json { get; set; }

		/// <summary>The price as a number in text, in the store's currency.</summary>
		public string PriceValue { get; set; }

		/// <summary>The ISO 4217 code of the store's currency.</summary>
		public string CurrencyCode { get; set; }
	}
}
