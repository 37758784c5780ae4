using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Vault
{
	/// <summary>
	/// The vault menu: the vault's fill, its unlock and its rewards. While open it adds the
	/// profile's pending vault gains one at a time (PlayerVault.ProcessVaultAddition), so the fill
	/// is seen to grow; the open button buys the vault's shop item, whose vault unlock reward opens
	/// the vault into its rewards.
	/// </summary>
	public class VaultMenu : BaseDialog, IVaultCurrentDisplayAmounts
	{
		public const string PrefabPath = "UIPrefabs/VaultMenu";

		[SerializeField] private Image fillImage;
		[SerializeField] private Text fillText;
		[SerializeField] private ButtonSymbol openButton;
		[SerializeField] private ButtonSymbol closeButton;
		[SerializeField] private RewardEffects rewardEffects;
		/// <summary>
		/// Seconds between two pending gains being added.
		/// </summary>
		[SerializeField] private float additionInterval = 0.2f;

		private PlayerProfile profile;
		private float nextAdditionTime;
		private readonly Dictionary<ResourceType, int> displayedAmounts = new Dictionary<ResourceType, int>();

		/// <summary>
		/// The mode the menu was last set up in.
		/// </summary>
		public VaultDisplayMode DisplayMode { get; private set; }

		/// <summary>
		/// Opens the vault menu in the display mode.
		/// </summary>
		public static VaultMenu OpenVaultMenu(VaultDisplayMode displayMode)
		{
			VaultMenu menu = App.Instance.RootUI.AddDialogPrefab<VaultMenu>(Resources.Load<VaultMenu>(PrefabPath));
			menu.Setup(App.Instance.Profile, displayMode);
			return menu;
		}

		/// <summary>
		/// Shows the profile's vault in the display mode.
		/// </summary>
		public void Setup(PlayerProfile profile, VaultDisplayMode displayMode)
		{
			this.profile = profile;
			this.DisplayMode = displayMode;
			this.openButton.SetOnClick(this.OpenVault);
			this.closeButton.SetOnClick(this.Close);
			this.ShowFill();
		}

		/// <summary>
		/// The amount shown for the currency: what the vault held when last shown.
		/// </summary>
		public int GetDisplayedVaultResourceAmount(ResourceType collectCurrencyResource)
		{
			int amount;
			return this.displayedAmounts.TryGetValue(collectCurrencyResource, out amount) ? amount : 0;
		}

		protected override bool CanCloseFromEscKey
		{
			get
			{
				return true;
			}
		}

		protected override void Update()
		{
			base.Update();
			if (this.profile == null || this.IsClosed)
			{
				return;
			}

			if (this.profile.Vault.HasPendingAdditions() && Time.time >= this.nextAdditionTime)
			{
				this.nextAdditionTime = Time.time + this.additionInterval;
				this.profile.Vault.ProcessVaultAddition();
				this.ShowFill();
			}
		}

		private void ShowFill()
		{
			PlayerVault vault = this.profile.Vault;
			VaultTemplate template = vault.GetVaultTemplate();
			this.displayedAmounts.Clear();
			if (template != null)
			{
				foreach (VaultCurrency currency in template.collectCurrencies)
				{
					this.displayedAmounts[currency.resource] = vault.Get(currency.resource);
				}
			}

			float proportion = template != null ? vault.GetProportionCollected(this) : 0f;
			this.fillImage.fillAmount = proportion;
			this.fillText.text = Lang.Tran("vault-fill-percent", "Percent", Mathf.RoundToInt(proportion * 100f).ToString(), "[Percent]%");
			this.openButton.gameObject.SetActive(template != null && vault.IsUnlockable());
		}

		/// <summary>
		/// Buys the vault's shop item: its cost is confirmed (or, when short, the insufficient-funds
		/// dialog offers a covering item) and its chest's vault unlock opens the vault.
		/// </summary>
		private void OpenVault()
		{
			VaultTemplate template = this.profile.Vault.GetVaultTemplate();
			if (template == null || template.shopItem == null || !this.profile.Vault.IsUnlockable())
			{
				return;
			}

			ShopItemTemplate shopItem = template.shopItem;
			PlayerShop shop = this.profile.MainShop;
			// The menu closes for the confirm, which waits in the App's queue behind the menu; the
			// vault's unlock opens the menu again to show its rewards.
			this.Close();
			ConfirmDialog.DoConfirm(shopItem.Cost, () =>
			{
				PlayerProfile.BuyResult result = shop.BuyShopItem(shopItem, OpTypes.Real, "vault");
				Logger.InfoCh("vault", "Vault shop item bought, result", result);
			}, Lang.Tran(shopItem.Name));
		}

		/// <summary>
		/// Plays the unlock of the vault and shows its rewards, as a coroutine; the menu closes
		/// after them.
		/// </summary>
		public IEnumerator VaultUnlockSequence(VaultUnlockEvent vaultUnlockEvent, int playerLevelAtTimeOfReward)
		{
			this.openButton.gameObject.SetActive(false);
			if (this.rewardEffects && vaultUnlockEvent.rewards != null)
			{
				foreach (Reward reward in vaultUnlockEvent.rewards)
				{
					yield return this.rewardEffects.AddReward(reward, playerLevelAtTimeOfReward, false, true);
				}
				yield return this.rewardEffects.Teardown();
			}

			this.ShowFill();
			this.Close();
		}
	}
}
