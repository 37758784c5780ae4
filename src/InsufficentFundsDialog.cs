/*
 * Shows a dialog that offers a shop item when the player lacks enough of a resource to pay a cost,
 * and reports the result through success and cancel callbacks. The static TryPromptPurchase and
 * CanPromptPurchase overloads work out the shortfall from the profile's current resources and ask
 * the shop for the first item that fits it. Only when such an item exists does DoPromptPurchase
 * start the Sequence coroutine. Sequence loads the dialog, sets it up and then polls each frame
 * until the dialog closes. Setup subscribes the purchase and chest-award handlers on the profile's
 * event bus, and Close removes both before closing.
 */
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui;
using com.torvinex.pangolin.util;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InsufficentFundsDialog : BaseDialog
{
	[SerializeField] private Text title = null;
	[SerializeField] private Text content = null;
	[SerializeField] private ResourceSymbol costResource = null;
	[SerializeField] private RectTransform shopItemContainer = null;
	[SerializeField] private Button bg = null;

	/// <summary>
	/// Arguments carried from DoPromptPurchase into Sequence and stored by Setup. ResourcePath is
	/// the Resources path of the dialog prefab, and a non-null RequireHolidayRunning limits how
	/// long the dialog can stay open.
	/// </summary>
	public struct Parameters
	{
		public PlayerShop Shop;
		public ResourceType CostType;
		public int CostAmount;
		public Action SuccessAction;
		public Action CancelAction;
		public string ResourcePath;
		public HolidayConfig RequireHolidayRunning;

		public Parameters(
			ResourceType costType,
			int costAmount,
			PlayerShop shop,
			Action successAction,
			Action cancelAction,
			HolidayConfig requireHolidayRunning,
			string resourcePath = "UIPrefabs/InsufficentFundsDialog"
		)
		{
			Shop = shop;
			CostType = costType;
			CostAmount = costAmount;
			SuccessAction = successAction;
			CancelAction = cancelAction;
			ResourcePath = resourcePath;
			RequireHolidayRunning = requireHolidayRunning;
		}
	}

	/// <summary>
	/// Stored by Setup; the event handlers and the background tap read their callbacks from it.
	/// </summary>
	private Parameters data;
	private ShopItemTemplate shopItemTemplate;
	private Resource cost;
	/// <summary>
	/// Set by HandleChestPurchase; Sequence reads it after the dialog closes to decide whether to
	/// run SuccessAction.
	/// </summary>
	private bool chestBought;

	private void Setup(Parameters data)
	{
		this.data = data;

		var profile = App.Instance.Profile;

		// This is the shortfall passed to the shop. Example: a cost of 500 with 320 held gives a
		// costDiff of 180.
		int costDiff = data.CostAmount - profile.Resources.Get(data.CostType);

		// Setup uses this item without a null check. TryPromptPurchase only reaches this path
		// after CanPromptPurchase has found an item for the same shortfall.
		shopItemTemplate = data.Shop.GetFirstInsufficientFundsItem(data.CostType, costDiff);
		ChestTemplate chestTemplate = data.Shop.GetChest(shopItemTemplate);
		PangolinAnalytics.TrackInGameInsufficientPurchase(chestTemplate.id, data.CostType, costDiff);

		int amount = RewardUtil.GetChestCurrencyAmount(shopItemTemplate, data.Shop);

		// The localisation keys are built from the lower-cased resource type name, so each
		// resource type needs its own title key and body key.
		title.text = Lang.Tran("insufficent-funds-title-" + data.CostType.ToString().ToLower());
		content.text = Lang.Tran("insufficent-funds-body-" + data.CostType.ToString().ToLower(), "buyAmount", StringUtils.AddCommasToInt(amount));

		// The item's own price is shown only when it has a cost above zero and a costResource
		// symbol is assigned.
		bool shouldShowOGCost = shopItemTemplate.Cost != null && shopItemTemplate.Cost.amount > 0;
		if (costResource && shouldShowOGCost)
		{
			costResource.Set(shopItemTemplate.Cost.type, shopItemTemplate.Cost.amount);
		}

		// The item's prefab is loaded by path from Resources and placed under shopItemContainer.
		// It is then centred by setting its anchors and pivot to the middle and zeroing its local
		// position.
		var prefab = UnityEngine.Resources.Load<ShopItem>(shopItemTemplate.Prefab);
		var chestItem = App.Instance.RootUI.AddPrefabToLayer<ShopItem>(prefab, shopItemContainer);

		RectTransform rt = chestItem.transform as RectTransform;
		rt.anchorMax = rt.anchorMin = rt.pivot = Vector2.one / 2f;
		rt.localPosition = Vector3.zero;

		chestItem.Setup(shopItemTemplate, data.Shop, "insufficentFundsDialog");
		// A background tap closes the dialog first, which also unsubscribes the event handlers,
		// and then runs the cancel callback if one was given.
		bg.onClick.AddListener(() => 
		{
			Close();
			if (data.CancelAction != null)
			{
				data.CancelAction();
			}
		});

		// These subscriptions last until Close, which the background tap, both handlers and
		// Sequence's holiday check all go through.
		profile.EventBus.AddListener<ServerRewardClaimCompleteEvent>(HandlePurchase);
		profile.EventBus.AddListener<ChestAwardingEvent>(HandleChestPurchase);
	}

	/// <summary>
	/// The coroutine runs for as long as the dialog is open, and closes it once a required holiday
	/// stops running; after a chest bought in the dialog it runs the success callback.
	/// </summary>
	private static IEnumerator Sequence(Parameters parameters)
	{
		var dialogPrefab = UnityEngine.Resources.Load<InsufficentFundsDialog>(parameters.ResourcePath);
		var dialog = App.Instance.RootUI.AddDialogPrefab<InsufficentFundsDialog>(dialogPrefab);

		dialog.Setup(parameters);

		// The loop yields once per frame. While a holiday is required, its state is checked
		// against the profile's current UTC time on every pass.
		while (dialog.IsAliveAndOpen())
		{
			if(parameters.RequireHolidayRunning != null)
			{
				var profile = App.Instance.Profile;
				HolidayState state = profile.Holidays.GetHolidayState(
					parameters.RequireHolidayRunning,
					profile.Time.GetUtcNow()
				);

				if(state != HolidayState.Running)
				{
					dialog.Close();
				}
			}

			yield return null;
		}
		// SuccessAction is called without a null check. This is safe because HandleChestPurchase
		// only sets chestBought when SuccessAction is not null.
		if (dialog.chestBought)
		{
			parameters.SuccessAction();
		}
	}

	/// <summary>
	/// Opens the dialog unconditionally. TryPromptPurchase is the variant that falls back to
	/// noItemAvailable when no shop item fits.
	/// </summary>
	public static void DoPromptPurchase(PlayerShop shop, ResourceType costType, int costAmount, Action successAction, Action cancelAction, HolidayConfig requireHolidayRunning)
	{
		App.Instance.CoroutineRunner.StartProfiledCoroutine(
			"InsufficentFundsDialog",
			Sequence(new Parameters(costType, costAmount, shop, successAction, cancelAction, requireHolidayRunning))
		);
	}

	/// <summary>
	/// A null cost goes straight to noItemAvailable without asking the shop.
	/// </summary>
	public static void TryPromptPurchase(PlayerShop shop, Resource cost, Action successAction, Action cancelAction, Action noItemAvailable, HolidayConfig requireHolidayRunning = null)
	{
		if (cost != null)
		{
			TryPromptPurchase(shop, cost.type, cost.amount, successAction, cancelAction, noItemAvailable, requireHolidayRunning);
		}
		else
		{
			if (noItemAvailable != null)
			{
				noItemAvailable();
			}
		}
	}

	/// <summary>
	/// Takes exactly one path: it either opens the dialog or runs noItemAvailable, when one was
	/// given.
	/// </summary>
	public static void TryPromptPurchase(PlayerShop shop, ResourceType costType, int costAmount, Action successAction, Action cancelAction, Action noItemAvailable, HolidayConfig requireHolidayRunning)
	{
		if (CanPromptPurchase(shop, costType, costAmount))
		{
			DoPromptPurchase(shop, costType, costAmount, successAction, cancelAction, requireHolidayRunning);
		}
		else
		{
			if (noItemAvailable != null) 
			{
				noItemAvailable();
			}
		}
	}

	/// <summary>
	/// The cost is dereferenced directly here, so unlike in TryPromptPurchase it must not be null.
	/// </summary>
	public static bool CanPromptPurchase(PlayerShop shop, Resource cost)
	{
		return CanPromptPurchase(shop, cost.type, cost.amount);
	}

	/// <summary>
	/// Uses the shop stored by Setup, so it only gives a meaningful answer after Setup has run.
	/// </summary>
	public bool CanPromptPurchase(ResourceType costType, int costAmount)
	{
		return CanPromptPurchase(data.Shop, costType, costAmount);
	}

	public static bool CanPromptPurchase(PlayerShop shop, ResourceType costType, int costAmount)
	{
		PlayerProfile profile = App.Instance.Profile;

		// If the player already holds enough, costDiff is zero or negative. The result then
		// depends entirely on the shop's GetFirstInsufficientFundsItem.
		int costDiff = costAmount - profile.Resources.Get(costType);

		ShopItemTemplate bestItem = shop.GetFirstInsufficientFundsItem(costType, costDiff);

		return bestItem != null;
	}

	/// <summary>
	/// A claim that carries rewards runs SuccessAction and closes the dialog. A claim without
	/// rewards runs CancelAction and leaves the dialog open. If rewards arrive but SuccessAction is
	/// null, nothing happens.
	/// </summary>
	void HandlePurchase(ServerRewardClaimCompleteEvent e)
	{
		if (e.Rewards != null && data.SuccessAction != null)
		{
			data.SuccessAction();
			Close();
		}
		else if (e.Rewards == null && data.CancelAction != null)
		{
			// Purchase Failed e.g. Can't afford / Can't buy more
			data.CancelAction();
		}
	}

	/// <summary>
	/// Handled the same way as HandlePurchase, for chest awards, except that the success callback
	/// runs from Sequence once the dialog has closed: the event comes before the chest's rewards
	/// are applied, and the original purchase needs them.
	/// </summary>
	void HandleChestPurchase(ChestAwardingEvent e)
	{
		// If SuccessAction is null, a successful award neither sets chestBought nor closes the
		// dialog.
		if (e.Rewards != null && data.SuccessAction != null)
		{
			chestBought = true;
			Close();
		}
		else if (e.Rewards == null && data.CancelAction != null)
		{
			// Purchase Failed e.g. Can't afford / Can't buy more
			data.CancelAction();
		}
	}

	/// <summary>
	/// Unsubscribes both event handlers before the base close, so no bus event reaches a closed
	/// dialog.
	/// </summary>
	public override void Close()
	{
		App.Instance.Profile.EventBus.RemoveListener<ServerRewardClaimCompleteEvent>(HandlePurchase);
		App.Instance.Profile.EventBus.RemoveListener<ChestAwardingEvent>(HandleChestPurchase);
		base.Close();
	}
}
