/*
 * Builds a horizontally snapping row of vehicle cards from the configured player vehicle database,
 * sorted by level, and tracks which card is focused. Start creates the cards, fits the background
 * texture to the current width and fires OnVehicleFocused once. After that, page changes reported
 * by ScrollRectSnap update FocusedVehicleIdx and fire the command again, which refreshes the name
 * label and the previous and next arrows.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.listing;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui.Garage;
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelector : MonoBehaviour
{
    public GameObject Content;
    public VehicleItemContainer VehicleItemPrefab;
    public ScrollRectSnap ScrollRectSnap;
    public Text VehicleName;
    public RawImage Background;
    /// <summary>
    /// Width-to-height ratio of the background texture, which Start uses to work out how much of it
    /// the current rect width should show.
    /// </summary>
    public float BackgroundAspect = 1.6202531f;
    private List<VehicleTemplate> Vehicles;
    private readonly List<VehicleItemContainer> vehicleItems = new List<VehicleItemContainer>();
    public readonly Command<VehicleTemplate> OnVehicleFocused = new Command<VehicleTemplate>();
    public GameObject nextRooster;
    public GameObject prevRooster;

    /// <summary>
    /// Index into the level-sorted Vehicles list, not into the database order; it stays 0 when the
    /// garage's current vehicle is not found.
    /// </summary>
    public int FocusedVehicleIdx { get; private set; }
    /// <summary>
    /// Needs Start to have filled Vehicles with at least one entry.
    /// </summary>
    public VehicleTemplate FocusedVehicle => Vehicles[FocusedVehicleIdx];

    private void Start()
    {
        // Copies the database list before sorting, so the configuration's own list keeps its
        // order.
        Vehicles = new List<VehicleTemplate>(GameConfigHandler.Instance.Data.PlayerVehicleDatabase);
        // Sorts ascending by level; List.Sort is not stable, so vehicles with equal levels may end
        // up in any order.
        Vehicles.Sort((v1, v2) => v1.level.CompareTo(v2.level));

        IPlayerGarage garage = App.Instance.Profile.Garage;

        for (var i = 0; i < Vehicles.Count; ++i)
        {
            VehicleTemplate vehicle = Vehicles[i];
            // If several entries matched, the last one would win, because the loop keeps
            // overwriting the index.
            if (garage.CurrentVehicle != null && string.Equals(vehicle.id, garage.CurrentVehicle.Template))
                FocusedVehicleIdx = i;

            VehicleItemContainer container = Instantiate(VehicleItemPrefab, Content.transform, false);
            // Owned vehicles get the player's profile data, and the others get only their
            // template.
            VehicleProfileTO playerProfile = garage.GetVehicleTo(vehicle);
            if (playerProfile == null)
            {
                container.Init(vehicle, garage);
            }
            else
            {
                container.Init(playerProfile, garage);
            }
            vehicleItems.Add(container);
        }

        // The listeners are attached before SnapTo, so a page change raised by the initial snap is
        // handled; OnPageChanged ignores it when the page already equals the focused index.
        OnVehicleFocused.AddListener(VehicleFocused);
        ScrollRectSnap.OnPageChanged.AddListener(OnPageChanged);
        ScrollRectSnap.Refresh(Vehicles.Count);
        ScrollRectSnap.SnapTo(FocusedVehicleIdx, true);
        Rect backgroundRect = Background.rectTransform.rect;
        float h = backgroundRect.height;
        // UI screen width is dynamic.
        float w = backgroundRect.width;
        // Background aspect ratios are varying, so need to calculate the actual size of what we are hoping to see.
        float scaledW = BackgroundAspect * h;
        // Since the background is much wider and scrolling horizontally, we need an offset to center the background.
        // If unity would allow uv coordinates outside of [0.0, 1.0], this would be different.
        float offsetX = -0.13f;
        // this is the amount of background we need to show in addition to the default background size.
        float dx = (w / scaledW) - 1.0f;
        // Example: with h = 500 the texture's full width spans about 810 units, so on a 1000-wide
        // rect dx is about 0.234 and the UV rect starts at -0.13 and is about 1.104 wide, showing
        // more texture on wider screens.
        Background.uvRect = new Rect(offsetX, 0, 1+offsetX+dx, 1);
        // Fired explicitly because OnPageChanged skips a page equal to the focused index, so the
        // initial snap alone would not update the label and arrows.
        OnVehicleFocused.Fire(FocusedVehicle);
    }

    private void OnDestroy()
    {
        OnVehicleFocused.RemoveListener(VehicleFocused);
        ScrollRectSnap.OnPageChanged.RemoveListener(OnPageChanged);
    }

    private void VehicleFocused(VehicleTemplate vehicle)
    {
        // Reads FocusedVehicle rather than the passed vehicle; the two are the same whenever this
        // class fires the command.
        VehicleName.text = Lang.Tran(FocusedVehicle.name);

        // An arrow shows only when at least one vehicle on that side gets Success from
        // UnlockVehicle with OpTypes.Fake; each scan stops at the first such vehicle.
        bool showPrev = ShouldShowPrevRooster();
        bool showNext = ShouldShowNextRooster();

        prevRooster.SetActiveIfExists(showPrev);
        nextRooster.SetActiveIfExists(showNext);
    }

    private bool ShouldShowPrevRooster()
    {
        bool show = false;

        IPlayerGarage garage = App.Instance.Profile.Garage;

        for (int i = 0; i < FocusedVehicleIdx; i++)
        {
            VehicleTemplate vehicle = Vehicles[i];

            if (garage.UnlockVehicle(vehicle, OpTypes.Fake) == PlayerGarage.UnlockVehicleResult.Success)
            {
                show = true;
                break;
            }
        }

        return show;
    }

    private bool ShouldShowNextRooster()
    {
        bool show = false;

        IPlayerGarage garage = App.Instance.Profile.Garage;

        for (int i = FocusedVehicleIdx + 1; i < Vehicles.Count; i++)
        {
            VehicleTemplate vehicle = Vehicles[i];

            if (garage.UnlockVehicle(vehicle, OpTypes.Fake) == PlayerGarage.UnlockVehicleResult.Success)
            {
                show = true;
                break;
            }
        }

        return show;
    }

    private void OnPageChanged(int page)
    {
        // Rejects out-of-range pages and repeats of the current index, so listeners hear only
        // about real focus changes.
        if (page < 0 || page >= Vehicles.Count)
            return;

        if (FocusedVehicleIdx == page)
            return;

        FocusedVehicleIdx = page;
        OnVehicleFocused.Fire(FocusedVehicle);
    }

    public void NextVehicle()
    {
        // Focus does not change here; it follows once ScrollRectSnap reports the new page through
        // OnPageChanged.
        ScrollRectSnap.SnapToNext();
    }

    public void PrevVehicle()
    {
        ScrollRectSnap.SnapToPrevious();
    }
}
