/*
 * Displays a resource's amount, icon and optional bonus multiplier, either from direct Set calls
 * or by following the player profile's resource change events. Enabling subscribes to app-wide
 * load and buff events and re-reads the profile; disabling removes those listeners and the profile
 * listener. Every amount update goes through Set, which either writes the label at once or queues
 * UpdateAmountSequence on a SequenceRunner hosted by the coroutine runner added in Awake, so
 * count-ups play one after another. lastType and lastAmount carry the shown state between calls
 * and across language changes.
 */
using System;
using System.Collections;
using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.ui;
using com.torvinex.unityui;
using com.torvinex.utils;
using DG.Tweening;
using pangolin.Utility;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ResourceSymbol : MonoBehaviour, IPoolableGameObject
{
    /// <summary>
    /// When not Invalid, the resource read from the profile; SetTrackResource replaces it at
    /// runtime.
    /// </summary>
    [UISymbolField]
    [SerializeField]
    ResourceType AutoTrackResource;
    
    /// <summary>
    /// Optional second resource whose profile amount is added to the tracked one; its change events
    /// also trigger a refresh.
    /// </summary>
    [UISymbolField]
    [SerializeField]
    ResourceType addToPersistentResourceType;

    protected PlayerProfile Profile;

    [SerializeField] protected Text NameAndAmountLabel;
    [SerializeField] protected Text AmountLabel;
    [SerializeField] protected Image ResourceIcon;
    [SerializeField] protected Image[] ResourceIcons;
    /// <summary>
    /// Fill set to amount divided by cap; set to 0 when no cap applies.
    /// </summary>
    [SerializeField] private Image resourceProgress;

    /// <summary>
    /// Seconds per count-up tween; zero or less turns off queuing, so Set always writes the label
    /// at once.
    /// </summary>
    [UISymbolField] public float TallyDuration;
    /// <summary>
    /// Applied to the base count-up and included in the wait before the pop and the bonus.
    /// </summary>
    [UISymbolField] public float TallyDelay;
    [UISymbolField] public bool TallyPop;

    [UISymbolField] [SerializeField] private TextExplosion addedVfxPrefab;
    [UISymbolField] [SerializeField] private TextExplosion bonusAddedVfxPrefab;
    [SerializeField] private Transform bonusAddedVfxSpawnLocation;

    /// <summary>
    /// When set, CalculateCap appends "/cap" to the label and drives the progress fill.
    /// </summary>
    [UISymbolField] [SerializeField] private bool showAvailableCapacity;

    /// <summary>
    /// Resource whose permanent buff value feeds the multiplier shown in bonusAmounts.
    /// </summary>
    [UISymbolField] public ResourceType BonusResource;
    [SerializeField] private UIAnimSequence bonusActivated;
    [SerializeField] private UIAnimSequence bonusFinished;
    [SerializeField] private Text[] bonusAmounts;
    /// <summary>
    /// Pause between the end of the base count-up and the bonus count-up.
    /// </summary>
    [UISymbolField] [SerializeField] private float BonusDelay;

    public PooledGameObject PooledObject { get; private set; }

    private ResourceType lastType;
    /// <summary>
    /// Start value of the next count-up; it is 0 until first written, so the first Set never
    /// animates.
    /// </summary>
    private long lastAmount;

    private PangolinCoroutineRunner coroutineRunner;
    private EventBus bus;

    /// <summary>
    /// Activated in OnEnable with the runner from Awake; holds queued UpdateAmountSequence calls.
    /// </summary>
    private readonly SequenceRunner sequenceRunner = new SequenceRunner("Resource");

    #region Setup

    protected virtual void Awake()
    {
        PooledObject = gameObject.AddMissingComponent<PooledGameObject>();
        coroutineRunner = gameObject.AddComponent<PangolinCoroutineRunner>();
    }
	
    private void OnEnable()
    {
        var app = App.Instance;
        // Without an App instance nothing is tracked, but language changes are still followed.
        if (app)
        {
            bus = app.Bus;
            bus.AddListener<LoadEvent>(HandleLoadEvent);
            bus.AddListener<BuffsChangedEvent>(HandleBuffsChanged);
            // Re-reads the profile because changes made while disabled were not heard.
            Setup(app.Profile);
        }

        DeviceSettings.LanguageChanged += OnLanguageChange;
        
        sequenceRunner.Activate(coroutineRunner);
    }
    
    private void OnDisable()
    {
        if (bus != null)
        {
            bus.RemoveListener<LoadEvent>(HandleLoadEvent);
            bus.RemoveListener<BuffsChangedEvent>(HandleBuffsChanged);
            // Cleared so a second OnDisable does not remove the listeners again.
            bus = null;
        }
        DeviceSettings.LanguageChanged -= OnLanguageChange;
        // Profile stays set, so the next Setup can still detach from it before rebinding.
        RemoveAutoTrack();
    }
    
    private void OnLanguageChange(string language)
    {
        // Replaying the last values redraws the resource name in the new language; the long is
        // cast to int.
        Set(lastType, (int)lastAmount);
    }

    private void RemoveAutoTrack()
    {
        // Matches the conditions under which AutoUpdateFromProfile added the listener.
        if (AutoTrackResource != ResourceType.Invalid && Profile != null)
        {
            Profile.EventBus.RemoveListener<ResourceChangedEvent>(HandleProfileChanged);
        }
    }

    /// <summary>
    /// A load swaps in a new profile, so tracking rebinds to it.
    /// </summary>
    private void HandleLoadEvent(LoadEvent load)
    {
        Setup(load.profile);
    }
    
    private void HandleBuffsChanged(BuffsChangedEvent obj)
    {
        AutoUpdateBonusFromProfile();
    }

    private void Setup(PlayerProfile playerProfile)
    {
        // Detaches from the old profile's bus before Profile is replaced; otherwise the old
        // profile keeps calling HandleProfileChanged.
        RemoveAutoTrack();
        Profile = playerProfile;
        if (AutoTrackResource != ResourceType.Invalid)
        {
            AutoUpdateFromProfile(AutoTrackResource);
        }
        AutoUpdateBonusFromProfile();
    }
    
    private void AutoUpdateBonusFromProfile()
    {
        if (bonusActivated)
        {
            // The value becomes a multiplier: bonusInt 25 gives (25 + 100) / 100 = 1.25 passed as
            // Number.
            var bonusInt = Profile.Buffs.GetPermanentBonusForResource(BonusResource);
            var hasBonus = bonusInt > 0;
            // Zero or negative hides the activated object; the labels then keep their old text.
            bonusActivated.SetActiveIfExists(hasBonus);

            if (hasBonus && bonusAmounts != null)
            {
                foreach (var bonusText in bonusAmounts)
                {
                    if (bonusText)
                    {
                        bonusText.text = Lang.Tran("times-number", "Number", StringUtils.AddCommasToFloat((bonusInt + 100f) / 100f), "x[Number]");
                    }
                }
            }
        }
    }

    private void AutoUpdateFromProfile(ResourceType type)
    {
        AutoTrackResource = type;
        
        // Removing first keeps a single subscription when called again for the same profile.
        Profile.EventBus.RemoveListener<ResourceChangedEvent>(HandleProfileChanged);
        Profile.EventBus.AddListener<ResourceChangedEvent>(HandleProfileChanged, gameObject);
        Set(AutoTrackResource, GetAutoTrackAmount());
    }

    private int GetAutoTrackAmount()
    {
        var amount = Profile.Resources.Get(AutoTrackResource);
        if (addToPersistentResourceType != ResourceType.Invalid)
        {
            // Example: tracked 40 plus persistent 10 shows 50.
            amount += Profile.Resources.Get(addToPersistentResourceType);
        }
        return amount;
    }

    /// <summary>
    /// Passing Invalid stops tracking and leaves the last value shown. Expects Profile to be set
    /// when tracking or when bonusActivated is assigned, since both paths read it.
    /// </summary>
    public void SetTrackResource(ResourceType currency)
    {
        RemoveAutoTrack();
        AutoTrackResource = currency;
        if (AutoTrackResource != ResourceType.Invalid)
        {
            AutoUpdateFromProfile(AutoTrackResource);
        }
        AutoUpdateBonusFromProfile();
    }

    protected virtual void HandleProfileChanged(ResourceChangedEvent change)
    {
        // Either summed resource triggers a full re-read instead of applying the event's change.
        if (change.type == AutoTrackResource || change.type == addToPersistentResourceType)
        {
            Set(AutoTrackResource, GetAutoTrackAmount());
        }
    }

    #endregion

    /// <summary>
    /// Writes a chest's icon and value directly, bypassing lastType, lastAmount and the queue.
    /// </summary>
    public void SetChestHack(ChestTemplate chestTemplate)
    {
        LoadResourceIcon(chestTemplate.GetChestResourceIcon());
        if (AmountLabel)
        {
            AmountLabel.text = StringUtils.AddCommasToInt(chestTemplate.ChestValueAmount);
        }
    }

    /// <summary>
    /// The icon, including the ResourceIcons array, loads only when the main ResourceIcon is
    /// assigned and the tag is non-null.
    /// </summary>
    public void Set(PlayerBuffTemplate buffTemplate)
    {
        if (ResourceIcon)
        {
            var tag = buffTemplate.Tag;
            if (tag != null)
                LoadResourceIcon(tag.icon);
        }
        
        if (AmountLabel)
        {
            AmountLabel.text = StringUtils.AddCommasToInt(buffTemplate.RaceAmountLimit);
        }
    }

    private void LoadResourceIcon(string resourcePath)
    {
        // Loads the sprite at the path into the main icon and every entry of ResourceIcons.
        ResourceCache.LoadSpriteIntoImage(resourcePath, ResourceIcon);
        if (ResourceIcons != null)
        {
            foreach (var resourceIcon in ResourceIcons)
            {
                ResourceCache.LoadSpriteIntoImage(resourcePath, resourceIcon);
            }
        }
    }

    /// <summary>
    /// Unassigned images are skipped.
    /// </summary>
    private void SetResourceIcon(Sprite sprite)
    {
        if (ResourceIcon)
        {
            ResourceIcon.sprite = sprite;
        }
        if (ResourceIcons != null)
        {
            foreach (var resourceIcon in ResourceIcons)
            {
                if (resourceIcon)
                {
                    resourceIcon.sprite = sprite;
                }
            }
        }
    }    

    public void Set(Resource res, int delta = 0, int bonusDelta = 0)
    {
        Set(res.type, res.amount, delta, bonusDelta);
    }

    /// <summary>
    /// Only increases from a nonzero previous value animate; the first set, decreases and equal
    /// values are written immediately unless a tally is running or queued. Animated updates are
    /// queued so consecutive gains play in order.
    /// </summary>
    public virtual void Set(ResourceType type, int amount, int delta = 0, int bonusDelta = 0)
    {
        lastType = type;
        
        if (NameAndAmountLabel)
        {
            // This label is always written at once, even when the amount label is queued.
            NameAndAmountLabel.text = GameConfigHandler.Instance.GetResourceName(type) + ": " + amount;
        }

        SetResourceIcon(GameConfigHandler.Instance.GetResourceSprite(type));

        if (AmountLabel)
        {
            // lastAmount is not updated here for the queued path; it changes when the queued
            // sequence starts, so later calls still compare against the older value. While a tally
            // runs or waits, any new amount is queued behind it, so amounts show in their order.
            if (TallyDuration > 0f &&
                (sequenceRunner.HasAnythingToDo() ||
                 lastAmount != 0 &&
                 amount > lastAmount))
            {
                // Example: lastAmount 100 and amount 150 queue a count from 100 to 150; a
                // following Set to 80 also queues because the runner is busy.
                sequenceRunner.QueueAppend(UpdateAmountSequence, type, amount, delta, bonusDelta);
            }
            else
            {
                string format;
                int cap = CalculateCap(type, out format);
                DoSetAmount(amount, format, cap);
                // Immediate path updates lastAmount right away, unlike the queued path.
                lastAmount = amount;
            }
        }
    }

    /// <summary>
    /// Returns -1 and a null format unless showAvailableCapacity is on; a cap of 300 gives
    /// "{0}&lt;size=30&gt;/300&lt;/size&gt;", whose {0} is later filled with the shortened amount.
    /// </summary>
    private int CalculateCap(ResourceType type, out string format)
    {
        format = null;
        int cap = -1;
        if (showAvailableCapacity)
        {
            var profile = App.Instance.Profile;
            cap = profile.Resources.GetCap(type);

            // For Cards, the cost of the first active shop item priced in Cards replaces the
            // profile cap, so the fill reaches 1 at that cost.
            if (type == ResourceType.Cards)
            {
                foreach (var shopItem in GameConfigHandler.Instance.Data.ShopItems)
                {
                    if (shopItem.Cost != null &&
                        shopItem.Cost.type == type &&
                        profile.MainShop.IsShopItemActive(shopItem))
                    {
                        cap = shopItem.Cost.amount;
                        break;
                    }
                }
            }

            if (cap != -1)
            {
                format = "{0}" + string.Format("<size=30>/{0}</size>", cap);
            }
        }
        return cap;
    }

    private IEnumerator UpdateAmountSequence(ResourceType type, int amount, int delta, int bonusDelta)
    {
        string format;
        int cap = CalculateCap(type, out format);
        
        // Counts the base part only: amount 150 with bonusDelta 10 counts from lastAmount to 140.
        // The tween is not awaited; the wait below covers its length.
        DoCountScore(lastAmount, amount - bonusDelta, format, cap).SetDelay(TallyDelay);
        // Set here rather than in Set, so the next queued sequence starts from this target.
        lastAmount = amount;
        
        if (addedVfxPrefab)
        {
            var vfx = Instantiate(addedVfxPrefab, transform);
            vfx.Setup(delta);
        }

        // Waits the delay and the tally length so the pop and bonus play after the base count
        // ends; the next queued update starts only after this coroutine finishes.
        yield return new WaitForSeconds(TallyDelay + TallyDuration);
        
        if (TallyPop)
        {
            // Punches the scale to 1.25 and eases it back to 1 over 0.45 seconds.
            transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
            transform.DOScale(Vector3.one, 0.45f);
        }
        
        if (bonusDelta > 0)
        {
            yield return new WaitForSeconds(BonusDelay);
            // Counts the bonus part, 140 to 150 in the example, with the same format and cap.
            DoCountScore(amount - bonusDelta, amount, format, cap);
            if (bonusActivated)
            {
                bonusActivated.OnTriggerSequence();
            }

            if (bonusAddedVfxPrefab)
            {
                var vfx = Instantiate(bonusAddedVfxPrefab, transform);
                // An unassigned or destroyed spawn location falls back to this transform.
                vfx.transform.position = (bonusAddedVfxSpawnLocation ? bonusAddedVfxSpawnLocation : transform).transform.position;
                vfx.transform.localScale = new Vector3(1f, 1f, 1f);
                
                vfx.Setup(bonusDelta);
            }

            if (bonusFinished)
            {
                // Holds one tally length so bonusFinished plays after the bonus count-up.
                yield return new WaitForSeconds(TallyDuration);
                bonusFinished.OnTriggerSequence();
            }
        }
    }

    /// <summary>
    /// Tweens a captured long from start to target over TallyDuration with InQuad easing, rewriting
    /// the label and fill each step; AmountLabel is assigned on every path that queues this.
    /// </summary>
    private Tweener DoCountScore(long start, long target, string format = null, long cap = -1)
    {
        long number = start;
        return DOTween.To(() => number, (long newValue) =>
        {
            number = newValue;
            string displayText = ScoreTracker.GetCommaShortenedScore(number);
            if (format != null)
            {
                displayText = string.Format(format, displayText);
            }

            AmountLabel.text = displayText;

            if (resourceProgress)
            {
                // Clamped to 0..1, so amounts beyond the cap show a full bar.
                resourceProgress.fillAmount = cap != -1 ? Mathf.Clamp01((float) newValue/cap) : 0;
            }
        }, target, TallyDuration).SetEase(Ease.InQuad);
    }

    /// <summary>
    /// One-step counterpart of DoCountScore used by the immediate path.
    /// </summary>
    private void DoSetAmount(int newValue, string format, int cap)
    {
        string displayText = ScoreTracker.GetCommaShortenedScore(newValue);
        if (format != null)
        {
            displayText = string.Format(format, displayText);
        }

        AmountLabel.text = displayText;

        if (resourceProgress)
        {
            resourceProgress.fillAmount = cap != -1 ? (float) newValue/cap : 0;
        }
    }

    /// <summary>
    /// Writes a fixed amount for the tracked resource through Set, so the usual immediate-or-queued
    /// rules apply.
    /// </summary>
    public void OnSymbolUpdated()
    {
        if (AutoTrackResource != ResourceType.Invalid)
        {
            Set(AutoTrackResource, 1000000);
        }
    }

    public void OnPoolAwake()
    {
    }

    public void OnPoolSleep()
    {
    }

    /// <summary>
    /// Explicit interface member returning this component's GameObject.
    /// </summary>
    GameObject IPoolableGameObject.gameObject => gameObject;
}
