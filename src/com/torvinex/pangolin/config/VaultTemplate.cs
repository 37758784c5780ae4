using Logic.Requirements;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A vault that collects part of the player's currency until it is opened.
	/// </summary>
	public class VaultTemplate
	{
		public string id;
		public bool enabled;
		public Requirement[] requireAll;
		/// <summary>
		/// Shop item that opens the vault.
		/// </summary>
		public ShopItemTemplate shopItem;
		public VaultCurrency[] collectCurrencies;
		public VaultTheme theme;
	}
}
