using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui.Garage;
using UnityEngine;

/// <summary>
/// The garage ("UIPrefabs/GarageMenu"), opened from the main menu: the vehicle carousel, the
/// upgrade rows of the focused vehicle, of the drones and of the player's items, and the paint
/// cans of the skins for the current vehicle.
/// </summary>
public class GarageMenu : BaseDialog
{
	public const string PrefabPath = "UIPrefabs/GarageMenu";
	public const string UpgradeItemPrefabPath = "UIPrefabs/Garage/UpgradeItem";
	public const string SprayCanPrefabPath = "UIPrefabs/Garage/SprayCanItem";

	public VehicleSelector VehicleSelector;
	public ButtonSymbol NextVehicleButton;
	public ButtonSymbol PrevVehicleButton;
	public ButtonSymbol CloseButton;
	public RectTransform VehicleUpgradeList;
	public RectTransform DroneUpgradeList;
	public RectTransform PlayerUpgradeList;
	public RectTransform SkinList;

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

		com.torvinex.eventbus.IEventBus bus = App.Instance.Profile.EventBus;
		bus.AddListener<VehicleSelectedEvent>(OnVehicleSelected);
		bus.AddListener<VehicleUnlocked>(OnVehicleUnlocked);
		bus.AddListener<CurrentVehicleSkinChanged>(OnSkinChanged);

		BuildDroneAndPlayerUpgrades();
		BuildSprayCans();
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
		}
		foreach (UpgradeItem item in upgradeItems)
		{
			item.UnregisterHandlers();
		}
	}

	private void OnVehicleFocused(VehicleTemplate vehicle)
	{
		BuildVehicleUpgrades(vehicle);
	}

	private void OnVehicleUnlocked(VehicleUnlocked e)
	{
		BuildVehicleUpgrades(VehicleSelector.FocusedVehicle);
		refreshRequested.Fire();
	}

	private void OnVehicleSelected(VehicleSelectedEvent e)
	{
		foreach (VehicleItemContainer page in VehicleSelector.GetComponentsInChildren<VehicleItemContainer>())
		{
			page.RefreshSelection();
		}
		BuildSprayCans();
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
}
