/*
 * Collects chosen resource types into a vault whose rules come from a vault template in the game
 * config. Only the template id is stored; vaultCurrencies is rebuilt from it by SetTemplate and
 * decides which types count. Qualifying gains heard on the player's event bus, and race pickups at
 * game end, wait in a queue until ProcessVaultAddition applies them one at a time. Each applied
 * gain fires a VaultChange with fill, openable and threshold details. Unlocking pays out every
 * held amount, clears the vault and picks the next template whose requirements pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.eventbus;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using Logic.Requirements;

public class PlayerVault : ResourcesCollection, IProfileComponent
{
    /// <summary>
    /// Resource type to its template entry; a type missing here is never queued or applied.
    /// </summary>
    private readonly Dictionary<ResourceType, VaultCurrency> vaultCurrencies = new Dictionary<ResourceType, VaultCurrency>();
    /// <summary>
    /// The only template state that is persisted; the template object is fetched again from the
    /// config on every use.
    /// </summary>
    private string vaultTemplateId;
    /// <summary>
    /// Held only in memory: PopulateToTO does not write it, so additions still waiting are not
    /// saved with the profile.
    /// </summary>
    private readonly Queue<ResourceAddedEvent> vaultAdditionsPending = new Queue<ResourceAddedEvent>();
    private IPlayerProfile playerProfile;
    /// <summary>
    /// Value of RACES_COMPLETED when the vault last became full; -1 when there is no vault.
    /// </summary>
    private long filledAtRaceNumber;

    public PlayerVault(IPlayerProfile playerProfile) : this(playerProfile, new EventBus())
    {
    }

    /// <summary>
    /// The base collection uses the given bus, while the listeners go on the player's own bus.
    /// </summary>
    public PlayerVault(IPlayerProfile playerProfile, EventBus eventBus) : base(eventBus)
    {
        this.playerProfile = playerProfile;
        playerProfile.EventBus.AddListener<ResourceAddedEvent>(HandlePlayerResourceAdded);
        playerProfile.EventBus.AddListener<LevelUpEvent>(HandleLevelUp);
        playerProfile.EventBus.AddListener<GameStateChange>(HandleGameEnded);
        // The config handler singleton keeps a reference through this handler until Dispose
        // removes it.
        GameConfigHandler.Instance.ConfigChanged += HandleConfigChanged;
    }

    public void Dispose()
    {
        GameConfigHandler.Instance.ConfigChanged -= HandleConfigChanged;
        playerProfile.EventBus.RemoveListener<LevelUpEvent>(HandleLevelUp);
        playerProfile.EventBus.RemoveListener<ResourceAddedEvent>(HandlePlayerResourceAdded);
        playerProfile.EventBus.RemoveListener<GameStateChange>(HandleGameEnded);
    }

    private void HandleConfigChanged()
    {
        // Rebuilds the currency map from the stored id; if the new config lacks that id, the map
        // is cleared and the id becomes null.
        SetTemplate(GetVaultTemplate());
    }

    private void HandleLevelUp(LevelUpEvent obj)
    {
        var vaultTemplate = GetVaultTemplate();
        if (vaultTemplate == null)
        {
            // A level up is a point at which a vault can be chosen when the player has none.
            ResetWithNewTemplate();
        }
    }

    /// <summary>
    /// Called at the end of each race to add whatever was collected during the race
    /// </summary>
    /// <param name="resources"></param>
    public void EnqueueGameSessionResources(ResourcesCollection resources)
    {
        // The raw race amount is queued; the award multiplier is applied later in ProcessVaultAdd.
        RewardTerminal source = RewardTerminal.DefaultRaceReward;
        foreach (var resourceAmt in resources.ResourcesByType)
        {
            VaultCurrency currency;
            // Only currencies that are collectable and marked as race pickups are queued.
            if (vaultCurrencies.TryGetValue(resourceAmt.Key, out currency) && currency.IsCollectable && currency.racePickup)
            {
                vaultAdditionsPending.Enqueue(new ResourceAddedEvent
                {
                    delta = resourceAmt.Value,
                    terminal = source,
                    type = resourceAmt.Key,
                });
            }
        }
    }

    private void HandlePlayerResourceAdded(ResourceAddedEvent add)
    {
        VaultCurrency currency;
        // Spends and zero changes are ignored, and the source terminal must be one the currency
        // accepts.
        if (add.delta > 0 && 
            vaultCurrencies.TryGetValue(add.type, out currency) && 
            currency.IsCollectable &&
            currency.IsSourceMatch(add.terminal))
        {
            vaultAdditionsPending.Enqueue(add);
        }
    }

    private void HandleGameEnded(GameStateChange end)
    {
        if (end.newState == GameSessionModel.GameState.Terminated)
        {
            // Race pickups are queued before the fullness check, but they are not applied yet, so
            // the check uses amounts held before this race's pickups.
            EnqueueGameSessionResources(end.gameSessionModel.SessionResources);
            var vaultTemplate = GetVaultTemplate();
            if (vaultTemplate != null)
            {
                bool isFull = IsVaultFullOfCollectableCurrencies();
                if (isFull)
                {
                    long totalRacesCompleted = playerProfile.Stats.Get(StatType.RACES_COMPLETED);
                    // For example, filled at 20 races and now at 23 gives 3; a reprompt fires only
                    // when 3 is in repromptAfterNumRaces.
                    long numRacesUsed = totalRacesCompleted - filledAtRaceNumber;
                    if (vaultTemplate.theme.repromptAfterNumRaces.Contains(numRacesUsed))
                    {
                        playerProfile.EventBus.Fire(new VaultFilledReprompt
                        {
                            template = vaultTemplate
                        });
                    }
                }
            }
        }
    }

    public void ProcessVaultAddition()
    {
        if (HasPendingAdditions())
        {
            // At most one queued addition is applied per call, so the caller decides the pace by
            // calling again while HasPendingAdditions is true.
            ProcessVaultAdd(vaultAdditionsPending.Dequeue());
        }
    }

    public bool HasPendingAdditions()
    {
        return vaultAdditionsPending.Count > 0;
    }

    private void ProcessVaultAdd(ResourceAddedEvent add)
    {
        VaultCurrency currency;
        // An addition whose type left the map after it was queued, for example after a template
        // change, is dropped without an event.
        if (vaultCurrencies.TryGetValue(add.type, out currency))
        {
            // States are taken before and after Add so the event reports only transitions caused
            // by this one addition.
            bool wasFull = IsVaultFullOfCollectableCurrencies();
            bool wasOpenable = wasFull || AreEnoughCurrenciesCollectedToOpen();
            float wasPercentage = 100F*GetProportionCollected();
            int prevAmount = Get(add.type);
            // The delta is scaled and rounded up, so a single premium at a multiplier of 0.5 still
            // adds 1. Add may clamp this to the cap.
            int amtToAdd = Mathf.CeilToInt(add.delta*currency.awardMultiplier);
            Add(add.type, amtToAdd, add.terminal);
            bool nowFull = IsVaultFullOfCollectableCurrencies();
            bool nowOpenable = nowFull || AreEnoughCurrenciesCollectedToOpen();
            float nowPercentage = 100F*GetProportionCollected();

            VaultTemplate vaultTemplate = GetVaultTemplate();
            int newAmount = Get(add.type);
            // originalAmountUsed maps the real gain back through the multiplier: at 2.0 with a
            // delta of 5, 10 is attempted; if the cap of 100 allows only 95 to 100, the used
            // amount is ceil(5/2) = 3.
            var change = new VaultChange
            {
                vaultTemplate = vaultTemplate,
                causingCurrency = currency,
                nowFilled = nowFull && !wasFull,
                nowOpenable = nowOpenable && !wasOpenable,
                amountAttemptedToAdd = amtToAdd,
                prevAmount = prevAmount,
                newAmount = newAmount,
                originalAmountAttemptedToAdd = add.delta,
                originalAmountUsed = Mathf.CeilToInt((newAmount - prevAmount)/currency.awardMultiplier),
            };
            // Scans from the end so that, when one addition crosses several thresholds, the entry
            // latest in the array is reported; with [25, 50, 75] and a jump from 20% to 80%, 75 is
            // picked.
            for (int i = vaultTemplate.theme.thresholdDialogTriggers.Length - 1; i >= 0; i--)
            {
                VaultDialogTriggerThreshold threshold = vaultTemplate.theme.thresholdDialogTriggers[i];
                if (wasPercentage < threshold.percentThreshold && nowPercentage >= threshold.percentThreshold)
                {
                    change.threshold = threshold;
                    break;
                }
            }

            if (nowFull && !wasFull)
            {
                // Recording the race count here is what lets HandleGameEnded count races since
                // filling; MarkDirty flags the profile so this value is saved.
                long numRacesComplete = playerProfile.Stats.Get(StatType.RACES_COMPLETED);
                filledAtRaceNumber = numRacesComplete;
                playerProfile.MarkDirty();
            }
            playerProfile.EventBus.Fire(change);
        }
    }

    public VaultTemplate GetVaultTemplate()
    {
        return GameConfigHandler.Instance.Data.GetVaultTemplateById(vaultTemplateId);
    }

    public void ResetWithTemplate(VaultTemplate vaultTemplate)
    {
        // Resets only to a template with a different id: the map is rebuilt, held amounts are
        // cleared and preloaded, and a VaultResetEvent is fired.
        if (vaultTemplate != null && !string.Equals(vaultTemplate.id, vaultTemplateId, StringComparison.Ordinal))
        {
            SetTemplate(vaultTemplate);
            ResetCollected(vaultTemplate);
            playerProfile.EventBus.Fire(new VaultResetEvent
            {
                template = vaultTemplate
            });
        }
        else
        {
            ResetForNoVault();
        }
    }

    private void SetTemplate(VaultTemplate vaultTemplate)
    {
        // Cleared first so currencies of the previous template do not remain; if a template lists
        // a resource twice, the later entry wins.
        vaultCurrencies.Clear();
        if (vaultTemplate != null)
        {
            vaultTemplateId = vaultTemplate.id;
            foreach (var currency in vaultTemplate.collectCurrencies)
            {
                vaultCurrencies[currency.resource] = currency;
            }
        }
        else
        {
            vaultTemplateId = null;
        }
    }

    private void ResetForNoVault()
    {
        vaultCurrencies.Clear();
        vaultTemplateId = null;
        // -1 marks that no fill has been recorded for the vault.
        filledAtRaceNumber = -1;
        ResourcesByType.Clear();
    }

    private void ResetCollected(VaultTemplate vaultTemplate)
    {
        ResourcesByType.Clear();

        foreach (var currency in vaultTemplate.collectCurrencies)
        {
            if (currency.preloadedStartAmount > 0)
            {
                Set(currency.resource, currency.preloadedStartAmount, RewardTerminal.NullOrReset);//add starting amount, but not through reward terminal (so we don't show anything like level up opens etc
            }
        }
    }

    /// <summary>
    /// Returns the first positive maximumStorable for the type, and -1 for types not in the
    /// template or with no positive maximum.
    /// </summary>
    public override int GetCap(ResourceType type)
    {
        VaultTemplate vaultTemplate = GetVaultTemplate();
        if (vaultTemplate != null)
        {
            foreach (var currency in vaultTemplate.collectCurrencies)
            {
                if (currency.resource == type && currency.maximumStorable > 0)
                {
                    return currency.maximumStorable;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Every collectable currency must hold at least its minimum; non-collectable entries are
    /// ignored, and an empty list passes.
    /// </summary>
    public bool AreEnoughCurrenciesCollectedToOpen()
    {
        VaultTemplate vaultTemplate = GetVaultTemplate();
        foreach (var currency in vaultTemplate.collectCurrencies)
        {
            int held = Get(currency.resource);
            if (currency.IsCollectable && held < currency.minimumRequiredToPermitOpening)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsVaultFullOfCollectableCurrencies()
    {
        VaultTemplate vaultTemplate = GetVaultTemplate();
        if (vaultTemplate != null)
        {
            foreach (var currency in vaultTemplate.collectCurrencies)
            {
                int held = Get(currency.resource);
                if (currency.IsCollectable && held < currency.maximumStorable)
                {
                    return false;
                }
            }
        }
        // With no template the vault counts as full. A currency that is not collectable, or whose
        // maximumStorable is 0 or less, always counts as full.
        return true;
    }

    /// <summary>
    /// Gets the proportion of the vault currencies collected compared to the total vault capacity
    /// </summary>
    public float GetProportionCollected(IVaultCurrentDisplayAmounts displayAmounts = null)
    {
        VaultTemplate vaultTemplate = GetVaultTemplate();
        if (vaultTemplate == null)
        {
            return 0F;
        }
        float totalPercentage = 0F;
        int count = 0;
        foreach (var currency in vaultTemplate.collectCurrencies)
        {
            if (currency.IsCollectable)
            {
                int current;
                if (displayAmounts != null)
                {
                    current = displayAmounts.GetDisplayedVaultResourceAmount(currency.resource);
                }
                else
                {
                    current = Get(currency.resource);
                }
                // A maximumStorable of 0 gives infinity here, which Clamp01 turns into 1; with
                // nothing held the proportion is 0.
                float proportion = current > 0 ? Mathf.Clamp01((float)current/currency.maximumStorable) : 0F;
                totalPercentage += proportion;
                ++count;
            }
        }

        return count > 0 ? totalPercentage/count : 0F; //get average
    }

    public void PopulateFromTO(UserProfileTO userProfile)
    {
        // Saved amounts are set with NullOrReset, then SetTemplate rebuilds the map from the
        // loaded id; if the config no longer has that id, the id becomes null while the amounts
        // stay until PostLoadInit picks a new template.
        ResourcesByType.Clear();
        if (userProfile.Vault != null)
        {
            vaultTemplateId = userProfile.Vault.vaultTemplate;
            foreach (var resource in userProfile.Vault.resources)
            {
                Set(resource, RewardTerminal.NullOrReset);
            }
            filledAtRaceNumber = userProfile.Vault.filledAtRaceNumber;
        }
        else
        {
            vaultTemplateId = null;
            filledAtRaceNumber = -1;
        }

        SetTemplate(GetVaultTemplate());
    }

    public void PopulateToTO(UserProfileTO userProfile)
    {
        userProfile.Vault = new UserVault
        {
            vaultTemplate = vaultTemplateId,
            resources = CreateTos(),
            filledAtRaceNumber = filledAtRaceNumber
        };
    }

    public void PostLoadInit()
    {
        // With no valid template a new one is chosen, which clears held amounts; otherwise the
        // currency map is rebuilt from the loaded template.
        var vaultTemplate = GetVaultTemplate();
        if (vaultTemplate == null)
        {
            ResetWithNewTemplate();
        }
        else
        {
            SetTemplate(vaultTemplate);
        }
    }

    private void ResetWithNewTemplate()
    {
        // Takes the first enabled template, in config order, whose requirements pass; if none
        // passes, the vault is left as it is.
        foreach (var potentialNext in GameConfigHandler.Instance.Data.VaultTemplates)
        {
            if (potentialNext.enabled &&
                Requirements.AreValid(potentialNext.requireAll, playerProfile, potentialNext.shopItem))
            {
                ResetWithTemplate(potentialNext);
                break;
            }
        }
    }

    /// <summary>
    /// One CurrencyReward per held type, with quantity 1 and no level scaling, so the payout equals
    /// the held amounts exactly.
    /// </summary>
    public Reward[] GenerateVaultRewards(ChestTemplate chest)
    {
        Reward[] equivalentVaultRewards = new Reward[ResourcesByType.Count];
        int ind = 0;
        foreach (var resourceAmount in ResourcesByType)
        {
            equivalentVaultRewards[ind++] = new CurrencyReward
            {
                chest = chest,
                Currency = new Resource
                {
                    type = resourceAmount.Key,
                    amount = resourceAmount.Value
                },
                quantity = 1,
                ScalesWithPlayerLevel = false
            };
        }
        return equivalentVaultRewards;
    }

    public void ProcessVaultUnlock(IVaultUnlockReward vaultUnlockReward, string source)
    {
        Reward[] equivalentVaultRewards = GenerateVaultRewards((vaultUnlockReward as Reward)?.chest);
        // Fetched before the reset so the unlock event reports the vault that was opened rather
        // than the next one.
        VaultTemplate vaultTemplate = GetVaultTemplate();
        foreach (var reward in equivalentVaultRewards)
        {
            if (reward.AsVaultUnlockReward() != null)
            {
                Logger.ErrorCh("reward", 42, "Vault unlock reward cannot contain another vault unlock reward. What's it supposed to do?", vaultUnlockReward);
                continue;
            }
            playerProfile.Rewards.ApplyReward(reward, source, RewardTerminal.VaultUnlocked);
        }
        playerProfile.EventBus.Fire(new VaultUnlockEvent
        {
            template = vaultTemplate,
            rewards = equivalentVaultRewards
        });

        // Clearing comes first so the next template starts from an empty vault with
        // filledAtRaceNumber at -1.
        ResetForNoVault();
        ResetWithNewTemplate();
    }

    public bool IsUnlockable()
    {
        var vaultTemplate = GetVaultTemplate();
        // Unlike AreEnoughCurrenciesCollectedToOpen, having no template counts as not openable.
        bool openable = vaultTemplate != null;
        if (openable)
        {
            for (int i = 0; i < vaultTemplate.collectCurrencies.Length; i++)
            {
                VaultCurrency currency = vaultTemplate.collectCurrencies[i];
                if (currency.IsCollectable)
                {
                    int held = Get(currency.resource);
                    if (held < currency.minimumRequiredToPermitOpening)
                    {
                        openable = false;
                        break;
                    }
                }
            }
        }
        return openable;
    }
}
