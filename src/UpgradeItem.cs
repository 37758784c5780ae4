/*
 * Drives one Unity UI row for a single upgrade option on a vehicle, a drone or the player's own
 * item upgrades, showing its name, icon, cost, progress bars and an unlock or upgrade button. Each
 * Set overload stores its target in the cached properties, asks the garage or item-upgrade store
 * for result codes using OpTypes.Fake, and from those codes chooses the ButtonType, the cost, the
 * fill and which widgets are visible. A click runs VehicleAction, DroneAction or PlayerAction,
 * which repeat the matching call with OpTypes.Real, open a purchase prompt when funds are short,
 * and then fire the shared refresh Command. RegisterRefreshRequest subscribes RefreshRequested to
 * that Command, and RefreshRequested reruns a Set overload from the cached properties so the row
 * redraws after every action.
 */
using UnityEngine;
using UnityEngine.UI;
using TorviNex.ApeSocial;
using TorviNex.Lang;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.Model;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.Model.Profile;
using com.torvinex.unityui;
using com.torvinex.pangolin.model.profile;
using System.Collections.Generic;
using UI;

/// <summary>
/// Public fields are serialized by Unity and are expected to be assigned on the prefab; most of
/// them are used without a null check in the Set overloads.
/// </summary>
public class UpgradeItem : MonoBehaviour {
    public Text Name;
    public Image ItemIcon;
    public Image ItemLockedIcon;
    /// <summary>
    /// Shows the cost picked by a Set overload; it is updated only when a cost was found, so a row
    /// that can neither unlock nor upgrade keeps whatever amount it showed before.
    /// </summary>
    public ResourceSymbol ResourceSymbol;
    public ButtonSymbol ButtonSymbol;
    public RoosterSymbol RoosterSymbol;
    /// <summary>
    /// Shown in place of the normal button when the result code says the vehicle or drone is not
    /// owned.
    /// </summary>
    public ButtonSymbol UnclickableButtonSymbol;
    public UITextSymbol UnclickableTextSymbol;

    /// <summary>
    /// Wired to OnHelpClick once in Awake.
    /// </summary>
    public Button HelpActionButton;
    /// <summary>
    /// Used only by the drone overload, which both assigns its click handler and toggles its
    /// visibility.
    /// </summary>
    public ButtonSymbol ShopButton;
    /// <summary>
    /// Toggled through GameObjectUtils.SetActiveIfExists, so it may be left unassigned.
    /// </summary>
    public GameObject MaxLevel;
    /// <summary>
    /// Hidden while unlock requirements are listed or the drone is not owned, and shown again in
    /// the other states.
    /// </summary>
    public GameObject UpgradeSlider;

    public Text RequirementText;
    /// <summary>
    /// Number of levels covered by one filler bar; at zero a single bar stands for the whole level
    /// range and the counter text always reads 0 and "/0".
    /// </summary>
    public int MaxEntriesPerStage = 0;
    /// <summary>
    /// Only the drone overload sets it up, and only when it is assigned.
    /// </summary>
    [SerializeField]
    private UnlockedStarSprite unlockedStar;

    /// <summary>
    /// Which action the shared button performs; the action methods switch on it, and None leaves
    /// their switch without doing anything before the refresh fires.
    /// </summary>
    public enum ButtonTypes {
        None,
        Unlock,
        Upgrade,
    }

    /// <summary>
    /// Written only when the item can be unlocked or upgraded, so in any other state it keeps the
    /// value from the previous Set; the button is hidden then.
    /// </summary>
    public ButtonTypes ButtonType { get; private set; }
    /// <summary>
    /// One entry per stage of progress, ordered from first to last stage.
    /// </summary>
    public FillerItem[] Fillers;
    /// <summary>
    /// Stage the active bar belongs to; only the drone overload updates it, as current level
    /// divided by MaxEntriesPerStage, so vehicle and player rows keep the default of 0.
    /// </summary>
    public int FillerIndex { get; private set; }
    /// <summary>
    /// Stored by SetFill and read by ShowUpgradeVfx to pick which filler plays its effect.
    /// </summary>
    public int StarRating { get; private set; }
    /// <summary>
    /// Clamps FillerIndex into the array bounds, so a level beyond the last stage still maps to the
    /// last filler; for example FillerIndex 4 with three fillers uses Fillers[2].
    /// </summary>
    public FillerItem ActiveFiller { get { return Fillers[Mathf.Clamp(FillerIndex, 0, Fillers.Length - 1)]; } }
    /// <summary>
    /// Shared Command that several rows can listen to; firing it makes every registered row redraw
    /// through RefreshRequested.
    /// </summary>
    Command OnRefreshRequested;
    public int Order { get; set; }
    /// <summary>
    /// These cached targets are what RefreshRequested inspects to decide which Set overload to
    /// rerun.
    /// </summary>
    public VehicleProfileTO VehicleProfile { get; private set; }
    public VehicleTemplate VehicleTemplate { get; private set; }
    public DroneProfileTO DroneProfile { get; private set; }
    public DroneTemplate DroneTemplate { get; private set; }
    public com.torvinex.pangolin.config.UpgradeItem UpgradeOption { get; private set; }

    /// <summary>
    /// The listener is added once for the lifetime of the component.
    /// </summary>
    protected void Awake() {
        HelpActionButton.onClick.AddListener(OnHelpClick);
    }


    protected void OnDestroy() {
    }

    /// <summary>
    /// Removes only this row's listener from the stored Command; the reference stays set, so later
    /// actions on this row still fire it.
    /// </summary>
    internal void UnregisterHandlers() {
        if (OnRefreshRequested != null) {
            OnRefreshRequested.RemoveListener(RefreshRequested);
        }
    }

    /// <summary>
    /// Does nothing when the option has no description key; otherwise sends the translated text
    /// through the profile event bus for whatever listens for HelpTextRequest.
    /// </summary>
    private void OnHelpClick() {
        if (UpgradeOption != null && UpgradeOption.locDesc != null) {
            App.Instance.Profile.EventBus.Fire<HelpTextRequest>(new HelpTextRequest() {
                text = Lang.Tran(UpgradeOption.locDesc)
            });
        }
    }

    /// <summary>
    /// A null argument is ignored, so any Command registered earlier stays in place.
    /// </summary>
    public void RegisterRefreshRequest(Command onRefreshRequested) {
        if (onRefreshRequested == null) {
            return;
        }
        OnRefreshRequested = onRefreshRequested;
        OnRefreshRequested.AddListener(RefreshRequested);
    }

    public void Refresh() {
        RefreshRequested();
    }

    /// <summary>
    /// Checks the cached targets in a fixed order: a vehicle profile first, then a vehicle
    /// template, then a drone template, and the player overload when none is set. The template
    /// overload for vehicles also stores VehicleProfile, so its later refreshes go through the
    /// profile overload instead.
    /// </summary>
    private void RefreshRequested() {
        if (VehicleProfile != null) {
            Set(VehicleProfile, UpgradeOption);
        } else if (VehicleTemplate != null) {
            Set(VehicleTemplate, UpgradeOption);
        } else if (DroneTemplate != null) {
            Set(DroneTemplate, UpgradeOption);
        } else {
            Set(UpgradeOption);
        }
    }

    /// <summary>
    /// Draws the bars for the current stage: stages before FillerIndex are full, the active one
    /// gets the given amount and counter, later stages below starRating are shown empty, and stages
    /// after starRating are hidden behind their locked root. For example, with FillerIndex 1,
    /// starRating 3, five fillers, amount 0.4 and MaxEntriesPerStage 5, Fillers[0] is full,
    /// Fillers[1] shows 0.4 with "2" and "/5", Fillers[2] is empty, and Fillers[4] is locked.
    /// </summary>
    internal void SetFill(float amount, int starRating) {
        StarRating = starRating;
        // Earlier stages are complete, so they are forced to a full bar with the locked overlay
        // hidden.
        for (int i = 0; i < FillerIndex; i++) {
            Fillers[i].Filler.fillAmount = 1f;
            if (Fillers[i].FillerRoot) {
                Fillers[i].FillerRoot.SetActive(true);
            }

            if (Fillers[i].LockedRoot) {
                Fillers[i].LockedRoot.SetActive(false);
            }
        }

        ActiveFiller.Filler.fillAmount = amount;
        if (ActiveFiller.FillerCounter) {
            // Turns the fraction back into a level count within the stage; 0.6 with 5 entries per
            // stage rounds to 3.
            ActiveFiller.FillerCounter.text = Mathf.RoundToInt(amount * MaxEntriesPerStage).ToString();
        }
        if (ActiveFiller.FillerCounterMax) {
            ActiveFiller.FillerCounterMax.text = "/" + MaxEntriesPerStage.ToString();
        }
        if (ActiveFiller.FillerRoot) {
            ActiveFiller.FillerRoot.SetActive(true);
        }
        if (ActiveFiller.LockedRoot) {
            ActiveFiller.LockedRoot.SetActive(false);
        }

        // Stages the star rating has opened but progress has not reached yet are shown empty yet
        // unlocked.
        for (int i = FillerIndex + 1; i < starRating; i++) {
            Fillers[i].Filler.fillAmount = 0f;
            if (Fillers[i].FillerRoot) {
                Fillers[i].FillerRoot.SetActive(true);
            }
            if (Fillers[i].LockedRoot) {
                Fillers[i].LockedRoot.SetActive(false);
            }
        }

        // Stages past the star rating are hidden and show their locked overlay.
        for (int i = starRating + 1; i < Fillers.Length; i++) {
            if (Fillers[i].FillerRoot) {
                Fillers[i].FillerRoot.SetActive(false);
            }
            if (Fillers[i].LockedRoot) {
                Fillers[i].LockedRoot.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns on the unlock effect of the filler whose position matches StarRating, one-based, so
    /// StarRating 2 uses Fillers[1]; an effect already active is left alone.
    /// </summary>
    public void ShowUpgradeVfx() {
        if (StarRating - 1 <= Fillers.Length - 1) {
            if (!Fillers[StarRating - 1].UnlockVfxRoot.activeSelf) {
                Fillers[StarRating - 1].UnlockVfxRoot.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Overload for a vehicle profile; it looks up the vehicle template by the profile's Template
    /// id, so refreshes can start from the stored profile alone.
    /// </summary>
    internal void Set(VehicleProfileTO vehicle, com.torvinex.pangolin.config.UpgradeItem upgradeOption) {
        VehicleProfile = vehicle;
        UpgradeOption = upgradeOption;
        VehicleTemplate = GameConfigHandler.Instance.GetVehicleById(VehicleProfile.Template);

        Name.text = Lang.Tran(UpgradeOption.locString);
        int currentLevel = VehicleProfile.GetUpgradeLevel(UpgradeOption.upgradeType);
        int maxLevel = VehicleTemplate.GetUpgradeMaxLevel(UpgradeOption.upgradeType);
        // These result codes only decide the layout; the same calls are repeated with OpTypes.Real
        // in VehicleAction when the button is clicked.
        PlayerGarage.UnlockVehicleUpgradeResult unlock = App.Instance.Profile.Garage.UnlockVehicleUpgrade(VehicleTemplate, UpgradeOption.upgradeType, OpTypes.Fake);
        PlayerGarage.UpgradeVehicleResult upgrade = App.Instance.Profile.Garage.UpgradeVehicle(VehicleTemplate, UpgradeOption.upgradeType, OpTypes.Fake);
        Resource cost = null;
        // A missing sprite leaves the old sprites assigned but disables ItemIcon; the locked icon
        // is given the same sprite so both states show one picture.
        if (ItemIcon != null && !string.IsNullOrEmpty(upgradeOption.icon)) {
            var sprite = ResourceCache.Load<Sprite>(upgradeOption.icon);
            if (sprite != null) {
                ItemIcon.sprite = sprite;
                ItemLockedIcon.sprite = sprite;
            }
            ItemIcon.enabled = sprite != null;
        }

        // Not being able to afford still counts as unlockable, so the button is shown and a click
        // leads to the purchase prompt instead of hiding the option.
        bool canUnlock = unlock == PlayerGarage.UnlockVehicleUpgradeResult.None || unlock == PlayerGarage.UnlockVehicleUpgradeResult.Error_CantAffordUnlock;
        if (canUnlock) {
            cost = UpgradeOption.unlockCost;
            ButtonType = ButtonTypes.Unlock;
            SetFill(0f, 0);
        }

        // This check runs after the unlock check, so when both pass, the upgrade cost, the Upgrade
        // button type and the level-based fill take the place of the unlock values.
        bool canUpgrade = upgrade == PlayerGarage.UpgradeVehicleResult.None || upgrade == PlayerGarage.UpgradeVehicleResult.Error_CantAffordUpgrade;
        if (canUpgrade) {
            cost = VehicleProfile.GetUpgradeCost(UpgradeOption.upgradeType);
            ButtonType = ButtonTypes.Upgrade;
            CalculateFill(currentLevel, maxLevel, 0);
        }

        // The first flag is true when an unlock or upgrade would go through right now, as opposed
        // to being merely possible after buying more currency.
        if (RoosterSymbol) {
            RoosterSymbol.Setup(unlock == PlayerGarage.UnlockVehicleUpgradeResult.None || upgrade == PlayerGarage.UpgradeVehicleResult.Success, 0);
        }

        if (cost != null) {
            ResourceSymbol.Set(cost.type, cost.amount, 0, 0);
        }

        // The handler is assigned on every Set, so the row's button always points at the action
        // matching its last overload.
        ButtonSymbol.SetOnClick(VehicleAction);

        // Hidden when neither action is available, which includes the max-level state.
        ButtonSymbol.gameObject.SetActive(canUpgrade || canUnlock);
        UnclickableButtonSymbol.gameObject.SetActive(unlock == PlayerGarage.UnlockVehicleUpgradeResult.Error_VehicleNotOwned);

        // At max level the bar is drawn full and the localized max-level label replaces any
        // requirement text.
        if (upgrade == PlayerGarage.UpgradeVehicleResult.Error_MaxLevelReached) {
            RequirementText.text = Lang.Tran("garage-maxed", "MAX LEVEL");
            RequirementText.enabled = true;
            SetFill(1f, 0);
        } else {
            RequirementText.enabled = false;
        }
    }

    /// <summary>
    /// Converts a level into a bar fraction. With MaxEntriesPerStage 0 it is (level + 1) /
    /// maxLevel, so level 2 of 5 gives 0.6; otherwise it is the position inside the current stage,
    /// so level 7 with 5 per stage gives (7 % 5 + 1) / 5 = 0.6.
    /// </summary>
    void CalculateFill(int level, int maxLevel, int starRating) {
        if (MaxEntriesPerStage == 0)
        {
            SetFill((float)(level + 1) / maxLevel, starRating);
        }
        else
        {
            // Adding one makes the bar include the current level, so the first level of a stage
            // already shows one entry filled.
            var lvl = (level % MaxEntriesPerStage) + 1;
            SetFill((float)lvl / MaxEntriesPerStage, starRating);
        }
    }

    /// <summary>
    /// Overload for the player's own item upgrades; it stores no vehicle or drone target, which is
    /// what routes RefreshRequested to this overload.
    /// </summary>
    internal void Set(com.torvinex.pangolin.config.UpgradeItem upgradeOption) {
        UpgradeOption = upgradeOption;
        // The global upgrade set from the game config serves as the template for every player
        // upgrade lookup, cost and action.
        PlayerUpgrades playerTemplate = GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet;

        Name.text = Lang.Tran(UpgradeOption.locString);
        // Level and max level come from the profile's item-upgrade store instead of a template
        // object.
        int currentLevel = App.Instance.Profile.ItemUpgrades.GetUpgradeLevel(UpgradeOption.upgradeType);
        int maxLevel = App.Instance.Profile.ItemUpgrades.GetUpgradeMaxLevel(playerTemplate, UpgradeOption.upgradeType);
        PlayerItemUpgrades.UnlockUpgradeResult unlock = App.Instance.Profile.ItemUpgrades.UnlockUpgrade(playerTemplate, UpgradeOption.upgradeType, OpTypes.Fake);
        PlayerItemUpgrades.UpgradeResult upgrade = App.Instance.Profile.ItemUpgrades.Upgrade(playerTemplate, UpgradeOption.upgradeType, OpTypes.Fake);
        Resource cost = null;
        if (ItemIcon != null && !string.IsNullOrEmpty(upgradeOption.icon)) {
            var sprite = ResourceCache.Load<Sprite>(upgradeOption.icon);
            if (sprite != null) {
                ItemIcon.sprite = sprite;
                ItemLockedIcon.sprite = sprite;
            }
            ItemIcon.enabled = sprite != null;
        }

        bool canUnlock = unlock == PlayerItemUpgrades.UnlockUpgradeResult.None || unlock == PlayerItemUpgrades.UnlockUpgradeResult.Error_CantAffordUnlock;
        if (canUnlock) {
            cost = UpgradeOption.unlockCost;
            ButtonType = ButtonTypes.Unlock;
            SetFill(0f, 0);
        }

        bool canUpgrade = upgrade == PlayerItemUpgrades.UpgradeResult.None || upgrade == PlayerItemUpgrades.UpgradeResult.Error_CantAffordUpgrade;
        if (canUpgrade) {
            cost = App.Instance.Profile.ItemUpgrades.GetUpgradeCost(playerTemplate,UpgradeOption.upgradeType);
            ButtonType = ButtonTypes.Upgrade;
            CalculateFill(currentLevel, maxLevel, 0);
        }

        if (RoosterSymbol) {
            RoosterSymbol.Setup(unlock == PlayerItemUpgrades.UnlockUpgradeResult.None || upgrade == PlayerItemUpgrades.UpgradeResult.Success, 0);
        }

        if (cost != null) {
            ResourceSymbol.Set(cost.type, cost.amount, 0, 0);
        }

        ButtonSymbol.SetOnClick(PlayerAction);

        ButtonSymbol.gameObject.SetActive(canUpgrade || canUnlock);
        // Here the unclickable button follows the unlock result being Error_NotOwned.
        UnclickableButtonSymbol.gameObject.SetActive(unlock == PlayerItemUpgrades.UnlockUpgradeResult.Error_NotOwned);
        if (upgrade == PlayerItemUpgrades.UpgradeResult.Error_MaxLevelReached) {
            RequirementText.text = Lang.Tran("garage-maxed", "MAX LEVEL");
            RequirementText.enabled = true;
            SetFill(1f, 0);
        } else {
            RequirementText.enabled = false;
        }
    }

    /// <summary>
    /// Overload for a drone; it reads the owned drone profile and star level from the garage, then
    /// picks one of four layouts: not owned, max level, unlock requirements unmet, or normal.
    /// </summary>
    internal void Set(DroneTemplate drone, com.torvinex.pangolin.config.UpgradeItem upgradeOption) {
        IPlayerGarage garage = App.Instance.Profile.Garage;
        DroneProfileTO droneProfile = garage.GetDrone(drone);

        DroneProfile = droneProfile;
        DroneTemplate = drone;
        UpgradeOption = upgradeOption;

        Name.text = Lang.Tran(UpgradeOption.locString);
        int currentLevel = DroneProfile.GetUpgradeLevel(UpgradeOption.upgradeType);
        int maxLevel = drone.GetUpgradeMaxLevel(UpgradeOption.upgradeType);
        // The garage star level sets how many stages are opened in SetFill and is also shown on
        // the unlocked star widget.
        int rating = garage.GetStarLevel(drone);
        if (unlockedStar) {
            unlockedStar.Setup(rating);
        }

        // Selects the stage bar for the current level, so level 7 with 5 entries per stage uses
        // Fillers[1]; with MaxEntriesPerStage 0 the previous index is kept.
        if (MaxEntriesPerStage > 0) {
            FillerIndex = currentLevel / MaxEntriesPerStage;
        }

        // The whole-drone unlock result is checked only for its requirement failure, which decides
        // whether the requirement list is shown.
        PlayerGarage.UnlockDroneResult unlockDrone = garage.UnlockDrone(drone, OpTypes.Fake);
        PlayerGarage.UnlockDroneUpgradeResult unlock = garage.UnlockDroneUpgrade(drone, UpgradeOption.upgradeType, OpTypes.Fake);
        PlayerGarage.UpgradeDroneResult upgrade = garage.UpgradeDrone(drone, UpgradeOption.upgradeType, OpTypes.Fake);

        Resource cost = null;

        if (ShopButton != null) {
            // Every assigned shop button opens the shop on its drones page, whatever the drone's
            // state.
            ShopButton.SetOnClick(() => App.Instance.OpenShopMenu("drones"));
        }
        if (ItemIcon != null && !string.IsNullOrEmpty(upgradeOption.icon)) {
            var sprite = ResourceCache.Load<Sprite>(upgradeOption.icon);
            if (sprite != null) {
                ItemIcon.sprite = sprite;
                ItemLockedIcon.sprite = sprite;
            }
            ItemIcon.enabled = sprite != null;
        }

        bool canUnlock = unlock == PlayerGarage.UnlockDroneUpgradeResult.None || unlock == PlayerGarage.UnlockDroneUpgradeResult.Error_CantAffordUnlock;
        if (canUnlock) {
            cost = UpgradeOption.unlockCost;
            ButtonType = ButtonTypes.Unlock;
            // Unlike the vehicle and player overloads, drone fills pass the star rating so opened
            // stages stay visible.
            SetFill(0f, rating);
        }

        bool canUpgrade = upgrade == PlayerGarage.UpgradeDroneResult.None || upgrade == PlayerGarage.UpgradeDroneResult.Error_CantAffordUpgrade;
        if (canUpgrade) {
            cost = droneProfile.GetUpgradeCost(UpgradeOption.upgradeType);
            ButtonType = ButtonTypes.Upgrade;
            CalculateFill(currentLevel, maxLevel, rating);
        }

        if (RoosterSymbol) {
            RoosterSymbol.Setup(unlock == PlayerGarage.UnlockDroneUpgradeResult.None || upgrade == PlayerGarage.UpgradeDroneResult.Success, 0);
        }

        if (cost != null) {
            ResourceSymbol.Set(cost.type, cost.amount, 0, 0);
        }

        ButtonSymbol.SetOnClick(DroneAction);

        ButtonSymbol.gameObject.SetActive(canUpgrade || canUnlock);
        // Drones show the unclickable button from the upgrade result instead of the unlock result.
        UnclickableButtonSymbol.gameObject.SetActive(upgrade == PlayerGarage.UpgradeDroneResult.Error_DroneNotOwned);

        // An unowned drone directs the player to the shop and hides the slider and the max label.
        if (upgrade == PlayerGarage.UpgradeDroneResult.Error_DroneNotOwned) {
            RequirementText.text = Lang.Tran("drones-locked", "Unlock this UAV in the <color=#fa9c00>shop</color>!");
            UpgradeSlider.SetActive(false);
            ShopButton.gameObject.SetActive(true);
            GameObjectUtils.SetActiveIfExists(MaxLevel, false);
        } else if (upgrade == PlayerGarage.UpgradeDroneResult.Error_MaxLevelReached) {
            SetFill(1f, rating);
            RequirementText.enabled = false;
            UpgradeSlider.SetActive(true);
            // Compares the drone template's max for this upgrade with the option's configured max;
            // when the template's max has not yet reached it, the shop button is shown instead of
            // the max label.
            var hasMax = maxLevel >= UpgradeOption.maxLevel;
            GameObjectUtils.SetActiveIfExists(ShopButton, !hasMax);
            GameObjectUtils.SetActiveIfExists(MaxLevel, hasMax);
        } else if (unlockDrone == PlayerGarage.UnlockDroneResult.Error_RequirementNotMet) {
            GameObjectUtils.SetActiveIfExists(MaxLevel, false);
            // Requirements arrive as plain objects and are told apart by type casts below.
            List<object> requirements = garage.CheckDroneUnlockValidation(drone);
            RequirementText.text = string.Empty;
            // Entries are joined with line breaks; an entry of none of the three known types adds
            // only its separator. For example, a level requirement followed by a vehicle
            // requirement gives the level line, a break, then the vehicle line.
            for (int i = 0; i < requirements.Count; i++) {
                if (i != 0) {
                    RequirementText.text += "\n";
                }
                // Each cast is checked independently, so an object matching more than one type
                // would add both texts on the same line.
                var requirementOther = requirements[i] as VehicleUnlockRequirementOtherVehicle;
                if (requirementOther != null) {
                    RequirementText.text += string.Format(Lang.Tran("garage-unlockfirst", "Unlock {0} first"), string.Format("<color=#fa9c00>{0}</color>", Lang.Tran(requirementOther.vehicle.name)));
                }

                var requirementLevel = requirements[i] as VehicleUnlockRequirementPlayerLevel;
                if (requirementLevel != null) {
                    RequirementText.text += string.Format(Lang.Tran("garage-reachlevel", "Reach level {0}"), string.Format("<color=#fa9c00>{0}</color>", requirementLevel.level));
                }

                var requirementStat = requirements[i] as VehicleUnlockRequirementStat;
                if (requirementStat != null) {
                    var statString = string.Format("<color=#fa9c00>{0}</color> at <color=#fa9c00>{1}</color>", requirementStat.stat, requirementStat.value);
                    RequirementText.text += statString;
                }
            }

            RequirementText.enabled = true;
            UpgradeSlider.SetActive(false);
            ShopButton.gameObject.SetActive(true);
        } else {
            RequirementText.enabled = false;
            UpgradeSlider.SetActive(true);
            ShopButton.gameObject.SetActive(false);
            GameObjectUtils.SetActiveIfExists(MaxLevel, false);
        }
    }

    /// <summary>
    /// Overload for a vehicle template; it fetches the vehicle profile from the garage through
    /// IVehicleProfileProvider and stores it along with the template.
    /// </summary>
    internal void Set(VehicleTemplate vehicle, com.torvinex.pangolin.config.UpgradeItem upgradeOption) {
        VehicleProfileTO vehicleProfile = ((IVehicleProfileProvider)App.Instance.Profile.Garage).GetVehicleTo(vehicle);

        VehicleProfile = vehicleProfile;
        VehicleTemplate = vehicle;
        UpgradeOption = upgradeOption;

        Name.text = Lang.Tran(UpgradeOption.locString);
        int currentLevel = VehicleProfile.GetUpgradeLevel(UpgradeOption.upgradeType);
        int maxLevel = vehicle.GetUpgradeMaxLevel(UpgradeOption.upgradeType);

        // The whole-vehicle unlock result is used only to choose the requirement layout, while the
        // upgrade-unlock result drives the button.
        PlayerGarage.UnlockVehicleResult unlock = App.Instance.Profile.Garage.UnlockVehicle(vehicle, OpTypes.Fake);
        PlayerGarage.UnlockVehicleUpgradeResult unlockUpgrade = App.Instance.Profile.Garage.UnlockVehicleUpgrade(vehicle, UpgradeOption.upgradeType, OpTypes.Fake);
        PlayerGarage.UpgradeVehicleResult upgrade = App.Instance.Profile.Garage.UpgradeVehicle(vehicle, UpgradeOption.upgradeType, OpTypes.Fake);
        Resource cost = null;
        if (ItemIcon != null && !string.IsNullOrEmpty(upgradeOption.icon)) {
            var sprite = ResourceCache.Load<Sprite>(upgradeOption.icon);
            if (sprite != null) {
                ItemIcon.sprite = sprite;
                ItemLockedIcon.sprite = sprite;
            }
            ItemIcon.enabled = sprite != null;
        }

        bool canUnlock = unlockUpgrade == PlayerGarage.UnlockVehicleUpgradeResult.None || unlockUpgrade == PlayerGarage.UnlockVehicleUpgradeResult.Error_CantAffordUnlock;
        if (canUnlock) {
            cost = UpgradeOption.unlockCost;
            ButtonType = ButtonTypes.Unlock;
            SetFill(0f, 0);
        }

        bool canUpgrade = upgrade == PlayerGarage.UpgradeVehicleResult.None || upgrade == PlayerGarage.UpgradeVehicleResult.Error_CantAffordUpgrade;
        if (canUpgrade) {
            cost = VehicleProfile.GetUpgradeCost(UpgradeOption.upgradeType);
            ButtonType = ButtonTypes.Upgrade;
            CalculateFill(currentLevel, maxLevel, 0);
        }

        if (RoosterSymbol) {
            RoosterSymbol.Setup(unlockUpgrade == PlayerGarage.UnlockVehicleUpgradeResult.None || upgrade == PlayerGarage.UpgradeVehicleResult.Success, 0);
        }

        if (cost != null) {
            ResourceSymbol.Set(cost.type, cost.amount, 0, 0);
        }

        ButtonSymbol.SetOnClick(VehicleAction);

        ButtonSymbol.gameObject.SetActive(canUpgrade || canUnlock);
        // The unclickable button follows the upgrade result here, whereas the profile overload
        // uses the unlock result.
        UnclickableButtonSymbol.gameObject.SetActive(upgrade == PlayerGarage.UpgradeVehicleResult.Error_VehicleNotOwned);
        // Unlike the profile overload, this one also shows the slider at max level, and it hides
        // the slider while requirements are listed.
        if (upgrade == PlayerGarage.UpgradeVehicleResult.Error_MaxLevelReached) {
            SetFill(1f, 0);
            RequirementText.text = Lang.Tran("garage-maxed", "MAX LEVEL");
            RequirementText.enabled = true;
            UpgradeSlider.SetActive(true);

        } else if (unlock == PlayerGarage.UnlockVehicleResult.Error_RequirementNotMet) {
            List<ILegacyVehicleRequirement> requirements = App.Instance.Profile.Garage.CheckVehicleUnlockValidation(vehicle);
            RequirementText.text = string.Empty;
            for (int i = 0; i < requirements.Count; i++) {
                if (i != 0) {
                    RequirementText.text += "\n";
                }
                var requirementOther = requirements[i] as VehicleUnlockRequirementOtherVehicle;
                if (requirementOther != null) {
                    RequirementText.text += string.Format(Lang.Tran("garage-unlockfirst", "Unlock {0} first"), string.Format("<color=#fa9c00>{0}</color>", Lang.Tran(requirementOther.vehicle.name)));
                }

                var requirementLevel = requirements[i] as VehicleUnlockRequirementPlayerLevel;
                if (requirementLevel != null) {
                    RequirementText.text += string.Format(Lang.Tran("garage-reachlevel", "Reach level {0}"), string.Format("<color=#fa9c00>{0}</color>", requirementLevel.level));
                }

                var requirementStat = requirements[i] as VehicleUnlockRequirementStat;
                if (requirementStat != null) {
                    var statString = string.Format("<color=#fa9c00>{0}</color> at <color=#fa9c00>{1}</color>", requirementStat.stat, requirementStat.value);
                    RequirementText.text += statString;
                }
            }

            RequirementText.enabled = true;
            UpgradeSlider.SetActive(false);
        } else {
            RequirementText.enabled = false;
            UpgradeSlider.SetActive(true);
        }
    }

    /// <summary>
    /// Runs the real unlock or upgrade chosen by the last Set. When funds are short it opens the
    /// purchase prompt, whose success callback retries the same operation and fires a refresh. The
    /// refresh after the switch runs in every case, so the row redraws even when the prompt is
    /// still open.
    /// </summary>
    public void VehicleAction() {
        switch (ButtonType) {
            case ButtonTypes.Unlock:

                PlayerGarage.UnlockVehicleUpgradeResult unlock = App.Instance.Profile.Garage.UnlockVehicleUpgrade(VehicleTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                if (unlock == PlayerGarage.UnlockVehicleUpgradeResult.Error_CantAffordUnlock) {
                    InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, UpgradeOption.unlockCost,
                        () => {
                            // Unity's bool conversion on the component is false once it has been
                            // destroyed, so the retry is skipped if the row is gone by the time
                            // the purchase finishes.
                            if (this) {
                                App.Instance.Profile.Garage.UnlockVehicleUpgrade(VehicleTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                                if (OnRefreshRequested != null) {
                                    OnRefreshRequested.Fire();
                                }
                            }
                        },
                        null,
                        ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
                    );
                }

                break;
            case ButtonTypes.Upgrade:

                PlayerGarage.UpgradeVehicleResult upgrade = App.Instance.Profile.Garage.UpgradeVehicle(VehicleTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                if (upgrade == PlayerGarage.UpgradeVehicleResult.Error_CantAffordUpgrade) {
                    // The prompt is given the current upgrade cost from the cached profile, the
                    // same value the row displayed.
                    InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, VehicleProfile.GetUpgradeCost(UpgradeOption.upgradeType),
                        () => {
                            if (this) {
                                App.Instance.Profile.Garage.UpgradeVehicle(VehicleTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                                if (OnRefreshRequested != null) {
                                    OnRefreshRequested.Fire();
                                }
                            }
                        },
                        null,
                        ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
                    );
                }

                break;
        }

        // Fires the shared Command, which reruns Set on this and every other listening row.
        if (OnRefreshRequested != null) {
            OnRefreshRequested.Fire();
        }
    }

    /// <summary>
    /// Same flow as VehicleAction for drones, using the cached DroneTemplate.
    /// </summary>
    public void DroneAction() {

        switch (ButtonType) {
            case ButtonTypes.Unlock:
                PlayerGarage.UnlockDroneUpgradeResult unlock = App.Instance.Profile.Garage.UnlockDroneUpgrade(DroneTemplate, UpgradeOption.upgradeType, OpTypes.Real);

                if (unlock == PlayerGarage.UnlockDroneUpgradeResult.Error_CantAffordUnlock) {
                    InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, UpgradeOption.unlockCost,
                        () => {
                            App.Instance.Profile.Garage.UnlockDroneUpgrade(DroneTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                            // Here the retry runs even if the row has been destroyed; only the
                            // refresh depends on the row still existing.
                            if (this && OnRefreshRequested != null) {
                                OnRefreshRequested.Fire();
                            }
                        },
                        null,
                        ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
                    );
                }

                break;
            case ButtonTypes.Upgrade:

                PlayerGarage.UpgradeDroneResult upgrade = App.Instance.Profile.Garage.UpgradeDrone(DroneTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                if (upgrade == PlayerGarage.UpgradeDroneResult.Error_CantAffordUpgrade) {
                    // The cost is read from a freshly fetched drone profile instead of the cached
                    // one.
                    DroneProfileTO droneProfile = App.Instance.Profile.Garage.GetDrone(DroneTemplate);
                    Resource upgradeCost = droneProfile.GetUpgradeCost(UpgradeOption.upgradeType);
                    InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, upgradeCost,
                        () => {
                            App.Instance.Profile.Garage.UpgradeDrone(DroneTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                            if (this && OnRefreshRequested != null) {
                                OnRefreshRequested.Fire();
                            }
                        },
                        null,
                        ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
                    );
                }

                break;
        }


        if (OnRefreshRequested != null) {
            OnRefreshRequested.Fire();
        }
    }

    /// <summary>
    /// Same flow as VehicleAction for player item upgrades, with the global upgrade set as
    /// template.
    /// </summary>
    public void PlayerAction() {
        PlayerUpgrades playerTemplate = GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet;
        // The store is captured in a local, so the purchase callbacks act on the store that was
        // current when the button was clicked.
        PlayerItemUpgrades profileItemUpgrades = App.Instance.Profile.ItemUpgrades;

        switch (ButtonType) {
            case ButtonTypes.Unlock:
                PlayerItemUpgrades.UnlockUpgradeResult unlock = profileItemUpgrades.UnlockUpgrade(playerTemplate, UpgradeOption.upgradeType, OpTypes.Real);

                if (unlock == PlayerItemUpgrades.UnlockUpgradeResult.Error_CantAffordUnlock) {
                    InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, UpgradeOption.unlockCost,
                        () => {
                            profileItemUpgrades.UnlockUpgrade(playerTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                            if (this && OnRefreshRequested != null) {
                                OnRefreshRequested.Fire();
                            }
                        },
                        null,
                        ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
                    );
                }

                break;
            case ButtonTypes.Upgrade:

                PlayerItemUpgrades.UpgradeResult upgrade = profileItemUpgrades.Upgrade(playerTemplate, UpgradeOption.upgradeType, OpTypes.Real);

                if (upgrade == PlayerItemUpgrades.UpgradeResult.Error_CantAffordUpgrade) {
                    Resource upgradeCost = profileItemUpgrades.GetUpgradeCost(playerTemplate, UpgradeOption.upgradeType);
                    InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, upgradeCost,
                        () => {
                            profileItemUpgrades.Upgrade(playerTemplate, UpgradeOption.upgradeType, OpTypes.Real);
                            if (this && OnRefreshRequested != null) {
                                OnRefreshRequested.Fire();
                            }
                        },
                        null,
                        ConfirmDialog.ShowCannotAffordWithoutGoToShopButton
                    );
                }

                break;
        }


        if (OnRefreshRequested != null) {
            OnRefreshRequested.Fire();
        }
    }

    /// <summary>
    /// One stage of the progress display; its object references may be left empty, since SetFill
    /// checks FillerCounter, FillerCounterMax, FillerRoot and LockedRoot before use, though Filler
    /// itself is used without a check.
    /// </summary>
    [System.Serializable]
    public class FillerItem {
        public Image Filler;
        public Text FillerCounter;
        public Text FillerCounterMax;
        public GameObject FillerRoot;
        public GameObject LockedRoot;
        public GameObject UnlockVfxRoot;
    }
}
