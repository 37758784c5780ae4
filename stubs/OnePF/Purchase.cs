// Stand-in for the OpenIAB billing plugin's Purchase (OnePF): a purchase the store holds for the
// player (bought and not yet used up by the game).
namespace OnePF
{
	public class Purchase
	{
		/// <summary>The game's id of the product (as mapped with OpenIAB.mapSku).</summary>
		public string Sku { get; set; }

		/// <summary>The store's id of the order.</summary>
		public string OrderId { get; set; }

		/// <summary>The store that sold it.</summary>
		public string AppstoreName { get; set; }

		/// <summary>The text the game gave with the purchase.</summary>
		public string DeveloperPayload { get; set; }

		/// <summary>The store's receipt for the purchase.</summary>
		public string Token { get; set; }
	}
}
