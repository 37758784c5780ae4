using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui.Garage;
using UnityEngine;

/// <summary>
/// The garage ("UIPrefabs/GarageMenu"), opened from the main menu: the vehicle carousel, the
/// upgrade rows of the focused vehicle, of the drones and of the player's items, and the paint
/// cans of the skins for the current vehicle; with a rank-up for the focused vehicle's stars, a
/// button a drone (unlock, then rank up), one a livery of the current vehicle and one an owned
/// body (attach, move from another vehicle, detach).
/// </summary>
public class GarageMenu : BaseDialog
{
	public const string PrefabPath = "UIPrefabs/GarageMenu";
	public const string UpgradeItemPrefabPath = "UIPrefabs/Garage/UpgradeItem";
	public const string SprayCanPrefabPath = "UIPrefabs/Garage/SprayCanItem";
	public const string OptionButtonPrefabPath = "UIPrefabs/Garage/OptionButton";

	public VehicleSelector VehicleSelector;
	public ButtonSymbol NextVehicleButton;
	public ButtonSymbol PrevVehicleButton;
	public ButtonSymbol CloseButton;
	public RectTransform VehicleUpgradeList;
	public RectTransform DroneUpgradeList;
	public RectTransform PlayerUpgradeList;
	public RectTransform SkinList;
	public ButtonSymbol RankUpButton;
	public RectTransform DroneList;
	public RectTransform LiveryList;
	public RectTransform BodyList;

	/// <summary>
	/// Shared by every row: a row's action fires it, and all rows rebind from the profile.
	/// </summary>
	private readonly Command refreshRequested = new Command();
	private readonly List<UpgradeItem> upgradeItems = new List<UpgradeItem>();
	private readonly List<SprayCanItem> sprayCans = new List<SprayCanItem>();

	protected override bool CanCloseFromEscKey
	{
		get { return true; }
	}

	protected override string AppViewName
	{
		get { return "Garage"; }
	}

	public override void Init(RootUI rootUI)
	{
		base.Init(rootUI);
		VehicleSelector.OnVehicleFocused.AddListener(OnVehicleFocused);
		NextVehicleButton.SetOnClick(VehicleSelector.NextVehicle);
		PrevVehicleButton.SetOnClick(VehicleSelector.PrevVehicle);
		CloseButton.SetOnClick(Close);
		RankUpButton.SetOnClick(OnRankUpClicked);

		com.torvinex.eventbus.IEventBus bus = App.Instance.Profile.EventBus;
		bus.AddListener<VehicleSelectedEvent>(OnVehicleSelected);
		bus.AddListener<VehicleUnlocked>(OnVehicleUnlocked);
		bus.AddListener<CurrentVehicleSkinChanged>(OnSkinChanged);
		bus.AddListener<DroneUnlockedEvent>(OnDroneChanged);
		bus.AddListener<DroneRankedUpEvent>(OnDroneChanged);

		BuildDroneAndPlayerUpgrades();
		BuildSprayCans();
		BuildDrones();
		BuildLiveries();
		BuildBodies();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		VehicleSelector.OnVehicleFocused.RemoveListener(OnVehicleFocused);
		if (App.Instance != null && App.Instance.Profile != null)
		{
			com.torvinex.eventbus.IEventBus bus = App.Instance.Profile.EventBus;
			bus.RemoveListener<VehicleSelectedEvent>(OnVehicleSelected);
			bus.RemoveListener<VehicleUnlocked>(OnVehicleUnlocked);
			bus.RemoveListener<CurrentVehicleSkinChanged>(OnSkinChanged);
			bus.RemoveListener<DroneUnlockedEvent>(OnDroneChanged);
			bus.RemoveListener<DroneRankedUpEvent>(OnDroneChanged);
		}
		foreach (UpgradeItem item in upgradeItems)
		{
			item.UnregisterHandlers();
		}
	}

	private void OnVehicleFocused(VehicleTemplate vehicle)
	{
		BuildVehicleUpgrades(vehicle);
		RefreshRankUp();
	}

	private void OnVehicleUnlocked(VehicleUnlocked e)
	{
		BuildVehicleUpgrades(VehicleSelector.FocusedVehicle);
		refreshRequested.Fire();
		RefreshRankUp();
	}

	private void OnDroneChanged<T>(T e)
	{
		refreshRequested.Fire();
		BuildDrones();
	}

	private void OnVehicleSelected(VehicleSelectedEvent e)
	{
		foreach (VehicleItemContainer page in VehicleSelector.GetComponentsInChildren<VehicleItemContainer>())
		{
			page.RefreshSelection();
		}
		BuildSprayCans();
		BuildLiveries();
	}

	private void OnSkinChanged(CurrentVehicleSkinChanged e)
	{
		BuildSprayCans();
	}

	/// <summary>
	/// The focused vehicle's rows: bound to its profile entry when owned, to its template when not.
	/// </summary>
	private void BuildVehicleUpgrades(VehicleTemplate vehicle)
	{
		ClearRows(VehicleUpgradeList);
		VehicleProfileTO owned = App.Instance.Profile.Garage.GetVehicleTo(vehicle);
		foreach (com.torvinex.pangolin.config.UpgradeItem option in vehicle.upgradeOptions)
		{
			UpgradeItem row = AddRow(VehicleUpgradeList);
			if (owned != null)
			{
				row.Set(owned, option);
			}
			else
			{
				row.Set(vehicle, option);
			}
		}
	}

	private void BuildDroneAndPlayerUpgrades()
	{
		foreach (DroneTemplate drone in GameConfigHandler.Instance.Data.DroneDatabase)
		{
			foreach (com.torvinex.pangolin.config.UpgradeItem option in drone.upgradeOptions)
			{
				AddRow(DroneUpgradeList).Set(drone, option);
			}
		}
		foreach (com.torvinex.pangolin.config.UpgradeItem option in GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet.upgradeOptions)
		{
			AddRow(PlayerUpgradeList).Set(option);
		}
	}

	private UpgradeItem AddRow(RectTransform list)
	{
		UpgradeItem row = RootUI.AddPrefabToLayer(ResourceCache.Load<UpgradeItem>(UpgradeItemPrefabPath), list);
		row.Order = upgradeItems.Count;
		row.RegisterRefreshRequest(refreshRequested);
		upgradeItems.Add(row);
		return row;
	}

	private void ClearRows(RectTransform list)
	{
		for (int i = upgradeItems.Count - 1; i >= 0; i--)
		{
			if (upgradeItems[i].transform.parent == list)
			{
				upgradeItems[i].UnregisterHandlers();
				Destroy(upgradeItems[i].gameObject);
				upgradeItems.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// One can a skin: the one on the current vehicle selected, owned ones available, the rest
	/// locked. Picking an owned can puts its skin on the current vehicle.
	/// </summary>
	private void BuildSprayCans()
	{
		foreach (SprayCanItem can in sprayCans)
		{
			can.SkinSelected -= OnSkinSelected;
			Destroy(can.gameObject);
		}
		sprayCans.Clear();

		IPlayerGarage garage = App.Instance.Profile.Garage;
		SkinConfig active = garage.GetActiveSkin();
		foreach (SkinConfig skin in GameConfigHandler.Instance.Data.SkinConfigs)
		{
			SprayCanItem can = RootUI.AddPrefabToLayer(ResourceCache.Load<SprayCanItem>(SprayCanPrefabPath), SkinList);
			can.Setup(skin);
			if (active != null && active.id == skin.id)
			{
				can.SetState(SprayCanItem.State.Selected);
			}
			else
			{
				can.SetState(App.Instance.Profile.Skins.IsSkinUnlocked(skin) ? SprayCanItem.State.Available : SprayCanItem.State.Locked);
			}
			can.SkinSelected += OnSkinSelected;
			sprayCans.Add(can);
		}
	}

	private void OnSkinSelected(SkinConfig skin)
	{
		App.Instance.Profile.Garage.SetActiveSkin(skin);
	}

	/// <summary>
	/// Shown while every upgrade of the focused vehicle can take another star.
	/// </summary>
	private void RefreshRankUp()
	{
		PlayerGarage garage = (PlayerGarage)App.Instance.Profile.Garage;
		RankUpButton.gameObject.SetActive(garage.UpgradeVehicleStars(VehicleSelector.FocusedVehicle, OpTypes.Fake) == PlayerGarage.UpgradeVehicleStarsResult.Success);
	}

	private void OnRankUpClicked()
	{
		((PlayerGarage)App.Instance.Profile.Garage).UpgradeVehicleStars(VehicleSelector.FocusedVehicle);
		refreshRequested.Fire();
		RefreshRankUp();
	}

	private ButtonSymbol AddButton(RectTransform list, string label, Action action)
	{
		ButtonSymbol button = RootUI.AddPrefabToLayer(ResourceCache.Load<ButtonSymbol>(OptionButtonPrefabPath), list);
		button.name = label;
		button.LabelObject.text = label;
		button.SetOnClick(action);
		return button;
	}

	private void ClearButtons(RectTransform list)
	{
		foreach (ButtonSymbol button in list.GetComponentsInChildren<ButtonSymbol>())
		{
			button.transform.SetParent(null);
			Destroy(button.gameObject);
		}
	}

	/// <summary>
	/// A drone not owned is unlocked, offering a purchase when short; an owned one ranks up.
	/// </summary>
	private void BuildDrones()
	{
		ClearButtons(DroneList);
		foreach (DroneTemplate drone in GameConfigHandler.Instance.Data.DroneDatabase)
		{
			DroneTemplate template = drone;
			AddButton(DroneList, drone.id, () => OnDroneClicked(template));
		}
	}

	private void OnDroneClicked(DroneTemplate drone)
	{
		IPlayerGarage garage = App.Instance.Profile.Garage;
		if (garage.GetDrone(drone) != null)
		{
			garage.UpgradeDroneStars(drone);
		}
		else if (garage.UnlockDrone(drone) == PlayerGarage.UnlockDroneResult.Error_CantAffordUnlock)
		{
			InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, drone.unlock_cost,
				() => App.Instance.Profile.Garage.UnlockDrone(drone),
				null,
				ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
			);
		}
	}

	/// <summary>
	/// One button a livery slot the current vehicle has.
	/// </summary>
	private void BuildLiveries()
	{
		ClearButtons(LiveryList);
		IPlayerGarage garage = App.Instance.Profile.Garage;
		VehicleTemplate vehicle = garage.GetCurrentVehicleTemplate();
		foreach (LiverySlot slot in Enum.GetValues(typeof(LiverySlot)))
		{
			LiverySlot livery = slot;
			if (VehicleSpriteUtil.HasLivery(vehicle, livery))
			{
				AddButton(LiveryList, livery.ToString(), () => App.Instance.Profile.Garage.SetActiveLivery(livery));
			}
		}
	}

	/// <summary>
	/// One button an owned body: it detaches the body from the current vehicle, moves it there
	/// from another vehicle, or attaches it, offering a purchase when the attachment is short.
	/// </summary>
	private void BuildBodies()
	{
		ClearButtons(BodyList);
		foreach (VehicleBodyConfig body in GameConfigHandler.Instance.Data.VehicleBodyConfigs)
		{
			VehicleBodyConfig config = body;
			if (App.Instance.Profile.Bodies.IsBodyUnlocked(config))
			{
				AddButton(BodyList, "body_" + config.id, () => OnBodyClicked(config));
			}
		}
	}

	private void OnBodyClicked(VehicleBodyConfig body)
	{
		IPlayerGarage garage = App.Instance.Profile.Garage;
		if (garage.CurrentVehicle.CurrentBody == body.id)
		{
			garage.RemoveBody(body.id);
			return;
		}
		PlayerGarage.FitBodyResult result = garage.AttachBody(body);
		if (result == PlayerGarage.FitBodyResult.Error_BodyAlreadyAttachedToAnotherVehicle)
		{
			garage.ReattachBody(body);
		}
		else if (result == PlayerGarage.FitBodyResult.Error_CantAffordAttachment)
		{
			InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, body.attachmentCost,
				() => App.Instance.Profile.Garage.AttachBody(body),
				null,
				ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
			);
		}
	}
}
