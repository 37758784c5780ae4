/*
 * Shows the player's currency totals in a header panel and keeps a local running copy of each
 * amount. On start, on profile load, on a holiday mode change and on a reset event, every amount
 * is reread from the profile. Between those rereads, update events add their deltas to the local
 * copies, so the symbols can show the change without rereading. Holiday mode plays enter or exit
 * animations, and the event currency symbol is shown or hidden by its own event. Each frame the
 * panel sets whether it can be clicked and refreshes the key recharge countdown and multiplier
 * labels.
 */
using System.Linq;
using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesPanel : BaseDialog
{
    [SerializeField] private Text KeyRechargeTimeText;
    [SerializeField] private Text KeyRechargeMultiplierText;

    [SerializeField] private ResourceSymbol PremiumCurrencySymbol;
    /// <summary>
    /// Displayed running total. onResetUICurrency sets it from the profile, and onUpdateUICurrency
    /// then adjusts it by event deltas without reading the profile again.
    /// </summary>
    public int PremiumCurrencyAmount { get; private set; }
    
    [SerializeField] private ResourceSymbol SoftCurrency1Symbol;
    public int SoftCurrency1Amount { get; private set; }

    [SerializeField] private ResourceSymbol SoftCurrency2Symbol;
    public int SoftCurrency2Amount { get; private set; }
    
    [SerializeField] private ResourceSymbol EventCurrency1Symbol;
    public int EventCurrency1Amount { get; private set; }
    [SerializeField] private UIAnimSequence ShowEventCurrency;
    [SerializeField] private UIAnimSequence HideEventCurrency;
    
    /// <summary>
    /// Holds the combined count of holiday fuel and holiday fuel pickups, which are shown together
    /// on one symbol.
    /// </summary>
    private int holidayFuelAmount;
    [SerializeField] private ResourceSymbol holidayFuel;
    
    private int holidayCurrencyAmount;
    [SerializeField] private ResourceSymbol holidayCurrency;

    #region HolidayCompetition

    [SerializeField] private UIAnimSequence enterHolidayMode;
    [SerializeField] private UIAnimSequence exitHolidayMode;

    #endregion

    /// <summary>
    /// Reassigned on every LoadEvent, so later handlers and Update read whichever profile is
    /// current.
    /// </summary>
    private PlayerProfile Profile;

    #region life cycle

    protected override void Start()
    {
        base.Start();
        Profile = App.Instance.Profile;
        
        // update ui both immediately, and when a currency increases/decreases
        var bus = App.Instance.Bus;
        bus.AddListener<LoadEvent>(onProfileLoad, gameObject);
        bus.AddListener<UpdateUICurrencyEvent>(onUpdateUICurrency, gameObject);
        bus.AddListener<ResetUICurrencyEvent>(onResetUICurrency, gameObject);
        bus.AddListener<SetHolidayMode>(onSetHolidayMode, gameObject);
        bus.AddListener<HolidayStateChange>(onHolidayStateChange, gameObject);

        // Runs before the first reset. If the holiday is already running, SetHolidayMode resets
        // the amounts itself, and the next line resets them again.
        UpdateHolidayMode();
        
        // The initial hide is applied directly before the visibility listener is registered. With
        // wantVisible false, the hide sequence only runs if the symbol starts out active.
        onResetUICurrency(new ResetUICurrencyEvent());
        onSetEventCurrencyVis(new SetEventCurrency1VisibilityEvent { wantVisible = false });
        bus.AddListener<SetEventCurrency1VisibilityEvent>(onSetEventCurrencyVis, gameObject);
        AddClickHandler(PremiumCurrencySymbol);
        AddClickHandler(SoftCurrency1Symbol);
        AddClickHandler(SoftCurrency2Symbol);
        AddClickHandler(EventCurrency1Symbol);
        AddClickHandler(holidayFuel);
        AddClickHandler(holidayCurrency);
    }

    private void onHolidayStateChange(HolidayStateChange obj)
    {
        UpdateHolidayMode();
    }

    private void onSetHolidayMode(SetHolidayMode set)
    {
        UpdateHolidayMode();
    }

    private void UpdateHolidayMode()
    {
        // Holiday mode needs both the app-wide flag and the latest holiday to be in the Running
        // state at the profile's current UTC time.
        SetHolidayMode(App.Instance.Holidays.InHolidayMode && Profile.Holidays.GetHolidayState(Profile.Holidays.GetLatestHoliday(), Profile.Time.GetUtcNow()) == HolidayState.Running);
    }

    /// <summary>
    /// Starts false, so the panel assumes the non-holiday layout until UpdateHolidayMode reports
    /// otherwise.
    /// </summary>
    private bool inHolidayMode;
    
    private void SetHolidayMode(bool intoHolidayMode)
    {
        // Only an actual change acts. A repeated event with the same value does not retrigger the
        // animations or the reset.
        if (inHolidayMode != intoHolidayMode)
        {
            if (intoHolidayMode)
            {
                // The opposite animation is skipped if it is still playing before the new one
                // starts, so the two sequences do not run at the same time.
                if (exitHolidayMode && exitHolidayMode.IsPlaying())
                {
                    exitHolidayMode.Skip(true);
                }
                if (enterHolidayMode)
                {
                    enterHolidayMode.OnTriggerSequence();
                }
            }
            else
            {
                if (enterHolidayMode && enterHolidayMode.IsPlaying())
                {
                    enterHolidayMode.Skip(true);
                }
                if (exitHolidayMode)
                {
                    exitHolidayMode.OnTriggerSequence();
                }
            }

            inHolidayMode = intoHolidayMode;
            
            // Rereads every amount after the switch so the holiday symbols show the profile's
            // current values.
            onResetUICurrency(new ResetUICurrencyEvent());//for holiday re/enter
        }
    }

    /// <summary>
    /// A symbol without a ButtonSymbol gets no handler. Every button that has one opens the shop
    /// with the same "resource_button" source string.
    /// </summary>
    private void AddClickHandler(ResourceSymbol currencySymbol)
    {
        ButtonSymbol button = currencySymbol.GetComponent<ButtonSymbol>();
        if (button)
        {
            button.SetOnClick(() => { App.Instance.OpenShopMenu("resource_button"); });
        }
    }

    private void onProfileLoad(LoadEvent e)
    {
        Profile = App.Instance.Profile;
        onResetUICurrency(new ResetUICurrencyEvent());
    }

    private void onSetEventCurrencyVis(SetEventCurrency1VisibilityEvent _event)
    {
        if (_event.wantVisible)
        {
            // Show only acts when the symbol is inactive, so a repeated visible event does not
            // replay the show sequence.
            if (!EventCurrency1Symbol.gameObject.activeSelf)
            {
                EventCurrency1Symbol.gameObject.SetActive(true);
                ShowEventCurrency.OnTriggerSequence();
            }
        }
        else
        {
            // Hide only triggers its sequence when the symbol is currently active.
            if (EventCurrency1Symbol.gameObject.activeSelf)
            {
                HideEventCurrency.OnTriggerSequence();
            }
        }
    }

    // For setting the initial values
    private void onResetUICurrency(ResetUICurrencyEvent _event)
    {
        PremiumCurrencyAmount = Profile.Resources.Get(ResourceType._iGC);
        // Zero base and bonus deltas are passed because this sets an absolute value rather than
        // applying a change.
        PremiumCurrencySymbol.Set(ResourceType._iGC, PremiumCurrencyAmount, 0, 0);
            
        SoftCurrency1Amount = Profile.Resources.Get(ResourceType._gemstones);
        // Gemstones are the only symbol given a BonusResource.
        SoftCurrency1Symbol.BonusResource = ResourceType._gemstones;
        SoftCurrency1Symbol.Set(ResourceType._gemstones, SoftCurrency1Amount, 0, 0);

        SoftCurrency2Amount = Profile.Resources.Get(ResourceType._keys);
        SoftCurrency2Symbol.Set(ResourceType._keys, SoftCurrency2Amount, 0, 0);

        // event
        EventCurrency1Amount = Profile.Resources.Get(ResourceType._eventCurrency);
        EventCurrency1Symbol.Set(ResourceType._eventCurrency, EventCurrency1Amount, 0, 0);

        // Holiday
        holidayFuelAmount = Profile.Resources.Get(ResourceType._holidayFuel) +  Profile.Resources.Get(ResourceType._holidayFuelPickup);
        holidayFuel.Set(ResourceType._holidayFuel, holidayFuelAmount, 0, 0);
        
        holidayCurrencyAmount = Profile.Resources.Get(ResourceType._holidayCurrency);
        holidayCurrency.Set(ResourceType._holidayCurrency, holidayCurrencyAmount, 0, 0);
    }
    
    private void onUpdateUICurrency(UpdateUICurrencyEvent _event)
    {
        // The base and bonus deltas are added to the running total together but passed to Set
        // separately. For example, a delta of 10 with a bonus of 5 adds 15. Resource types without
        // a case are ignored.
        int delta = _event.delta + _event.bonusDelta;
        switch (_event.resourceType)
        {
            case ResourceType._iGC:
                PremiumCurrencyAmount += delta;
                PremiumCurrencySymbol.Set(ResourceType._iGC, PremiumCurrencyAmount, _event.delta, _event.bonusDelta);
                break;
            case ResourceType._gemstones:
                SoftCurrency1Amount += delta;
                SoftCurrency1Symbol.Set(ResourceType._gemstones, SoftCurrency1Amount, _event.delta, _event.bonusDelta);
                break;
            case ResourceType._keys:
                SoftCurrency2Amount += delta;
            // Without the soft-cap flag, keys are clamped to the profile cap. For example, with a
            // cap of 5, 4 keys plus a delta of 3 gives 7, which is stored and shown as 5.
            if (!FeatureFlags.FuelSoftCap)
                    SoftCurrency2Amount = Mathf.Min(SoftCurrency2Amount, Profile.Resources.GetCap(ResourceType._keys));
                SoftCurrency2Symbol.Set(ResourceType._keys, SoftCurrency2Amount, _event.delta, _event.bonusDelta);
                break;
            case ResourceType._eventCurrency:
                EventCurrency1Amount += delta;
                EventCurrency1Symbol.Set(ResourceType._eventCurrency, EventCurrency1Amount, _event.delta, _event.bonusDelta);
                break;
            case ResourceType._holidayFuel:
            // Both fuel types feed the same combined total, matching how onResetUICurrency sums
            // them.
            case ResourceType._holidayFuelPickup:
                holidayFuelAmount += delta;
                holidayFuel.Set(ResourceType._holidayFuel, holidayFuelAmount, _event.delta, _event.bonusDelta);
                break;
            case ResourceType._holidayCurrency:
                holidayCurrencyAmount += delta;
                holidayCurrency.Set(ResourceType._holidayCurrency, holidayCurrencyAmount, _event.delta, _event.bonusDelta);
                break;

        }
    }

    /// <summary>
    /// Starts at 0, so the countdown text is first written once the truncated remaining seconds
    /// differ from 0.
    /// </summary>
    private int lastCountdownSeconds = 0;

    protected override void Update()
    {
        base.Update();
        
        // The panel is clickable only when no game is active and the root UI is in one of these
        // four states.
        CanvasGroup.interactable = !App.Instance.IsGameActive &&
                                       (App.Instance.RootUI.ActiveUIState == UIStates.HOME ||
                                        App.Instance.RootUI.ActiveUIState == UIStates.PITSTOP ||
                                        App.Instance.RootUI.ActiveUIState == UIStates.SET_PIECE ||
                                        App.Instance.RootUI.ActiveUIState == UIStates.LEADERBOARD);

        // The recharge timer is shown only while keys are below their cap. It reads the profile
        // directly rather than the local SoftCurrency2Amount.
        bool visible = Profile.Resources.Get(ResourceType._keys) < Profile.Resources.GetCap(ResourceType._keys);
        if (visible != KeyRechargeTimeText.gameObject.activeSelf)
        {
            KeyRechargeTimeText.gameObject.SetActive(visible);
        }

        if (visible)
        {
            var remaining = Profile.Resources.GetTimeUntilNextKey();
            
            // Throttle to 1 second
            var currentCountdownSeconds = (int)remaining.TotalSeconds;
            // Casting to int truncates, so 65.9 and 65.1 seconds both give 65. The label is then
            // rebuilt once per whole-second change instead of every frame.
            if (currentCountdownSeconds != lastCountdownSeconds)
            {
                lastCountdownSeconds = currentCountdownSeconds;
                KeyRechargeTimeText.text = DateUtils.CreateFriendlyTimeSpanString(remaining, "", false);
            }
        }

        if (KeyRechargeMultiplierText)
        {
            // A null text from the formatter hides the multiplier label. Otherwise the label is
            // shown with that text.
            float multiplier = Profile.Buffs.GetKeyRechargeRateMultiplier(ServerTime.Instance.GetCurrentTime());
            string text = NumberUtil.TranMultiplierAsBonusPercent(multiplier);
            KeyRechargeMultiplierText.gameObject.SetActive(text != null);
            if (text != null)
            {
                KeyRechargeMultiplierText.text = text;
            }
        }
    }
    #endregion
}
