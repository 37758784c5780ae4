/*
 * Presents a granted reward: AddReward picks a RewardTypeSettings entry, playing the previous
 * entry's teardown and the new one's setup when the kind changes, clones the reward visual through
 * a RewardProxy, places it, optionally waits for the confirm button, plays the clone's appear
 * animation, launches a currency trail through AddResource and optionally removes the clone.
 * currentRewardTypeSettings persists between calls, so rewards of the same kind skip setup;
 * Teardown ends the last one. Trails use RewardsMap, built in Awake, and fire
 * UpdateUICurrencyEvent on landing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.ui;
using com.torvinex.unityui;
using DG.Tweening;
using pangolin.Utility;
using UnityEngine;
using UnityEngine.Events;

public class RewardEffects : MonoBehaviour
{
    [SerializeField] private RewardProxy rewardProxy;
    /// <summary>
    /// Indexed by rewardProxyIndex; an out-of-range index or empty slot falls back to rewardProxy.
    /// </summary>
    [SerializeField] private RewardProxy[] rewardProxies;
    [SymbolVariable]
    [SerializeField] private int rewardProxyIndex;

    /// <summary>
    /// When assigned, this button and both override transitions replace the default trio together.
    /// </summary>
    [SymbolVariable]
    [SerializeField] private ButtonSymbol confirmButtonOverride;
    [SymbolVariable]
    [SerializeField] private UIAnimSequence buttonTransitionInOverride;
    [SymbolVariable]
    [SerializeField] private UIAnimSequence buttonTransitionOutOverride;
    /// <summary>
    /// The first one active in the hierarchy places the clone when the current settings have no
    /// spawnOrigin.
    /// </summary>
    [SymbolVariable]
    [SerializeField] private RectTransform[] potentialRewardSpawnOrigins;

    [SerializeField] private ButtonSymbol confirmButton;
    [SerializeField] private UIAnimSequence buttonTransitionIn;
    [SerializeField] private UIAnimSequence buttonTransitionOut;

    /// <summary>
    /// Checked in order; the first entry whose IsValid accepts the reward becomes current.
    /// </summary>
    [SymbolVariable]
    [SerializeField] private RewardTypeSettings[] rewardTypeSettings;

    private RewardTypeSettings currentRewardTypeSettings;
    
    private ButtonSymbol ConfirmButton
    {
        get
        {
            return confirmButtonOverride ?? confirmButton;
        }
    }
    
    private UIAnimSequence ButtonTransitionIn
    {
        get
        {
            // Keyed on the override button, so an override without its own transition plays none
            // rather than the default.
            return confirmButtonOverride ? buttonTransitionInOverride : buttonTransitionIn;
        }
    }
    
    private UIAnimSequence ButtonTransitionOut
    {
        get
        {
            return confirmButtonOverride ? buttonTransitionOutOverride : buttonTransitionOut;
        }
    }

    [Serializable]
    public class RewardTypeSettings
    {
        public RewardUtil.RewardType rewardType;
        public ResourceType[] currencies;
        public UIAnimSequence setup;
        public UIAnimSequence teardown;
        public RectTransform spawnOrigin;
        
        /// <summary>
        /// A Currency entry with a non-empty list matches only currency rewards of listed types, so
        /// a list holding only type A rejects a type B currency reward; other entries match by
        /// RewardUtil.GetRewardType alone.
        /// </summary>
        public bool IsValid(IRewardProxy reward)
        {
            if (rewardType == RewardUtil.RewardType.Currency && currencies != null && currencies.Length > 0)
            {
                var currencyReward = reward.AsCurrencyReward();
                return currencyReward != null &&
                    currencyReward.Currency != null &&
                    currencies.Contains(currencyReward.Currency.type);
            }
            return RewardUtil.GetRewardType(reward) == rewardType;
        }
    }
    
    private RewardProxy RewardProxy
    {
        get
        {
            RewardProxy rp = null;
            if (rewardProxies != null &&
                rewardProxyIndex >= 0 &&
                rewardProxyIndex < rewardProxies.Length)
            {
                rp = rewardProxies[rewardProxyIndex];
            }
            if (!rp)
            {
                rp = rewardProxy;
            }
            return rp;
        }
    }
    
    [Serializable]
    public class RewardSetting
    {
        public ResourceType Type;

        [Header("Positions")]
        public RectTransform Target;
        public RectTransform Origin;

        [Header("Prefabs")]
        public GameObject VFXTrailPrefab;
        public GameObject VFXExplodePrefab; 

        [Header("Audio")]
        public string Sound;
        [Range(0f, 1f)]
        public float BonusPathSeparation = 0.125f;
        public float BonusPathDelay = 0.1f;
    }

    [SerializeField] private RewardSetting[] RewardSettings;
    /// <summary>
    /// A later RewardSettings entry with a duplicate Type overwrites the earlier one.
    /// </summary>
    public readonly Dictionary<ResourceType, RewardSetting> RewardsMap = new Dictionary<ResourceType, RewardSetting>();
    /// <summary>
    /// Trail tweens kept so StopAllActiveEffects can finish them; only that method clears the list.
    /// </summary>
    private List<Tween> activeEffects = new List<Tween>();

    private void Awake()
    {
        RefreshRewardsMap();
    }

    public void RefreshRewardsMap()
    {
        // Cleared first so entries removed from RewardSettings do not linger.
        RewardsMap.Clear();
        foreach (RewardSetting rs in RewardSettings)
        {
            RewardsMap[rs.Type] = rs;
        }
    }

    public void StopAllActiveEffects()
    {
        foreach (Tween t in activeEffects)
        {
            // Complete jumps each trail to its end and runs its OnComplete, so explosions,
            // currency events and sounds still fire.
            t.Complete();
        }
        activeEffects.Clear();
    }

    /// <summary>
    /// Yields until the presentation ends, except the button's out transition and the trail flight;
    /// playerLevelAtTimeOfReward feeds GetModifiedRewardAmount.
    /// </summary>
    public IEnumerator AddReward(IRewardProxy reward, int playerLevelAtTimeOfReward, bool useConfirmButton, bool autoDisappear)
    {
        // Without a proxy nothing can be cloned, so no visuals and no currency trail happen.
        if (this.RewardProxy == null)
        {
            yield break;
        }

        // Check if the reward type needs to change
        if (currentRewardTypeSettings != null && !currentRewardTypeSettings.IsValid(reward))
        {
            if (currentRewardTypeSettings.teardown != null)
            {
                yield return currentRewardTypeSettings.teardown.PlayYieldable();
            }

            currentRewardTypeSettings = null;
        }
        
        // Set up the reward type
        if (currentRewardTypeSettings == null)
        {
            // If no entry matches, current stays null and the clone is placed by
            // potentialRewardSpawnOrigins instead.
            foreach (var currentRewardTypeSetting in rewardTypeSettings)
            {
                if (currentRewardTypeSetting.IsValid(reward))
                {
                    currentRewardTypeSettings = currentRewardTypeSetting;
                    if (currentRewardTypeSettings.setup != null)
                    {
                        yield return currentRewardTypeSettings.setup.PlayYieldable();
                    }
                    break;
                }
            }
        }
        
        // A null clone ends the call before any button or currency step.
        GameObject rewardGameObject = this.RewardProxy.CloneInner(reward);
        if (rewardGameObject == null)
        {
            yield break;
        }
        
        rewardGameObject.transform.SetParent(transform);

        if (currentRewardTypeSettings != null && currentRewardTypeSettings.spawnOrigin)
        {
            rewardGameObject.transform.position = currentRewardTypeSettings.spawnOrigin.position;
        }
        else
        {
            foreach (var rewardSpawnOrigin in potentialRewardSpawnOrigins)
            {
                if (rewardSpawnOrigin && rewardSpawnOrigin.gameObject.activeInHierarchy)
                {
                    // UI clones copy the origin's anchoredPosition; other transforms copy its
                    // world position.
                    var rewardRectTransform = rewardGameObject.transform as RectTransform;
                    if (rewardRectTransform)
                    {
                        rewardRectTransform.anchoredPosition = rewardSpawnOrigin.anchoredPosition;
                    }
                    else
                    {
                        rewardGameObject.transform.position = rewardSpawnOrigin.position;
                    }

                    break;
                }
            }
        }

        if (!rewardGameObject.gameObject.activeSelf)
        {
            rewardGameObject.SetActive(true);
        }

        // Also skips the three-second hold below once the player has confirmed.
        bool confirmClicked = false;
        if (ConfirmButton && useConfirmButton)
        {
            if (ButtonTransitionOut && ButtonTransitionOut.Sequence != null)
            {
                // Finishing a running out transition with callbacks lets its hide callback fire
                // now, before the button is shown again below instead of after.
                ButtonTransitionOut.Sequence.Complete(true);
            }
            ConfirmButton.gameObject.SetActive(true);
            if (ButtonTransitionIn)
            {
                ButtonTransitionIn.OnTriggerSequence();
            }

            ConfirmButton.SetOnClick(() =>
            {
                // Ignores clicks that arrive after this component is destroyed.
                if (this)
                {
                    confirmClicked = true;
                }
            });

            // Polls each frame; the loop also ends if the button is destroyed.
            while (!confirmClicked && ConfirmButton)
            {
                yield return null;
            }

            if (!this || !ConfirmButton)
            {
                Logger.WarnCh("reward", "Reward effects or Confirm button was destroyed in the middle of the sequence");
                yield break;
            }

            // Clearing the handler stops later clicks from touching this finished call.
            ConfirmButton.SetOnClick(null);

            if (ButtonTransitionOut)
            {
                ButtonTransitionOut.OnTriggerSequence();
                ButtonTransitionOut.Sequence.OnComplete(() =>
                {
                    ConfirmButton.gameObject.SetActive(false);
                });
            }
            else
            {
                ConfirmButton.gameObject.SetActive(false);
            }
        }

        var cardStackAnimator = rewardGameObject.GetComponent<CardStackAnimator>();
        var sequences = rewardGameObject.GetComponent<RewardSequence>();
        if (cardStackAnimator)
        {
            // Passes quantity minus one, so a single-item reward passes 0.
            yield return cardStackAnimator.RunAnimator(reward.GetQuantity() - 1);
        }
        else if (sequences)
        {
            if (sequences.AppearSequence)
            {
                yield return sequences.AppearSequence.PlayYieldable();
            }
        }
        else
        {
            UIAnimSequence uiAnim = rewardGameObject.GetComponent<UIAnimSequence>();
			if (uiAnim != null)
			{
			    yield return uiAnim.PlayYieldable();
			}
            else if (!confirmClicked)
            {
                // With no animation, holds the clone for three seconds unless the player already
                // confirmed.
                yield return new WaitForSeconds(3f);
            }
        }

        var currencyReward = reward.AsCurrencyReward();
        if (currencyReward != null && currencyReward.Currency != null)
        {
            var amount = currencyReward.GetModifiedRewardAmount(playerLevelAtTimeOfReward);
            // Bonus is derived from the level-modified amount and the profile's permanent buffs.
            var bonusAmount = App.Instance.Profile.Buffs.GetPermanentBonusResourceAmount(currencyReward.Currency.type, amount);

            // The component may have been destroyed during the waits above; stopping avoids
            // starting a coroutine on it.
            if (!this)
            {
                yield break;
            }

            // The coroutine ends once the trail is launched, not when it lands; a missing clone
            // RectTransform falls back to the setting's Origin.
            yield return AddResource(new RewardEffectParameters(
                currencyReward.Currency.type,
                amount,
                bonusAmount,
                duration: 0.65f,
                origin: rewardGameObject ? rewardGameObject.transform as RectTransform : null));
        }

        if (sequences)
        {
            if (sequences.DisappearSequence && autoDisappear)
            {
                yield return sequences.DisappearSequence.PlayYieldable();
                // With a RewardSequence, the clone is removed only when it has a DisappearSequence
                // and autoDisappear is set; otherwise it stays.
                DestroyObject(rewardGameObject);
            }
        }
        else if (autoDisappear)
        {
            // Shrinks the clone to zero in 0.25 seconds, destroys it, and the loop waits until it
            // is gone.
            rewardGameObject.transform.DOScale(0.0f, 0.25f).OnComplete(() => { DestroyObject(rewardGameObject);});
            while (rewardGameObject)
            {
                yield return null;
            }
        }
    }

    public struct RewardEffectParameters
    {
        public ResourceType ResourceType;
        public int Amount;
        public int BonusAmount;
        public float Delay;
        public float Duration;
        public RectTransform Origin;
        public RectTransform Target;
        public bool AutoUpdateUi;

        /// <summary>
        /// Only type and amount are required; the trail defaults to 0.65 seconds, no delay, origin
        /// and target from RewardsMap, and firing the UI event.
        /// </summary>
        public RewardEffectParameters(ResourceType resourceType, int amount, int bonusAmount = 0, float delay = 0f, float duration = 0.65f, RectTransform origin = null, RectTransform target = null, bool autoUpdateUI = true)
        {
            this.ResourceType = resourceType;
            this.Amount = amount;
            this.BonusAmount = bonusAmount;
            this.Delay = delay;
            this.Duration = duration;
            this.Origin = origin;
            this.Target = target;
            this.AutoUpdateUi = autoUpdateUI;
        }
    }
    
    /// <summary>
    /// Plays the current entry's teardown and clears it, so the next AddReward runs setup again.
    /// </summary>
    public IEnumerator Teardown()
    {
        if (currentRewardTypeSettings != null)
        {
            if (currentRewardTypeSettings.teardown != null)
            {
                yield return currentRewardTypeSettings.teardown.PlayYieldable();
            }
            currentRewardTypeSettings = null;
        }
    }

    public Coroutine AddResource(RewardEffectParameters rewardEffectParameters)
    {
        return this.StartProfiledCoroutine("AddResource", AddResourceSequence(rewardEffectParameters));
    }

    private IEnumerator AddResourceSequence(RewardEffectParameters parameters)
    {
        // Each missing piece below ends the sequence silently without a trail or UI event.
        if (parameters.ResourceType == ResourceType.Invalid)
            yield break;

        ResourceType type = parameters.ResourceType;
        RewardSetting rewardSetting = null;
        if (!RewardsMap.TryGetValue(type, out rewardSetting))
        {
            yield break;
        }

        if (rewardSetting == null)
        {
            yield break;
        }

        // Null origin or target falls back to the RewardSetting's positions.
        if (parameters.Origin == null)
        {
            parameters.Origin = rewardSetting.Origin;
        }

        if (parameters.Target == null)
        {
            parameters.Target = rewardSetting.Target;
        }

        if (rewardSetting.VFXTrailPrefab == null ||
            rewardSetting.VFXExplodePrefab == null ||
            parameters.Target == null ||
            parameters.Origin == null)
        {
            yield break; 
        }

        yield return new WaitForSeconds(parameters.Delay);

        // Trail is parented here and starts at the origin's world position.
        GameObject activeVFX = Instantiate(rewardSetting.VFXTrailPrefab, this.transform, false);
        AutoKillParticles activeAutoKill = activeVFX.AddComponent<AutoKillParticles>();

        activeVFX.transform.position = parameters.Origin.position;
        // On landing: explosion at the target, an UpdateUICurrencyEvent carrying amount and bonus
        // when AutoUpdateUi is set, the setting's sound, and the trail's particles told to stop.
        var tween = activeVFX.transform.DOMove(parameters.Target.position, parameters.Duration).SetEase(Ease.InQuad).OnComplete(() =>
        {
            Explode(rewardSetting.VFXExplodePrefab, parameters.Target.position);
            if (parameters.AutoUpdateUi)
            {
                App.Instance.Profile.EventBus.Fire(new UpdateUICurrencyEvent()
                {
                    resourceType = parameters.ResourceType,
                    delta = parameters.Amount,
                    bonusDelta = parameters.BonusAmount,
                });
            }
            App.Instance.Sound.Play(rewardSetting.Sound);
            activeAutoKill.Stop();
        });
        
        activeEffects.Add(tween);
    }

    /// <summary>
    /// A null prefab is ignored; each instance gets AutoKillParticles.
    /// </summary>
    private void Explode(GameObject explodeVFX, Vector3 position)
    {
        if (explodeVFX != null)
        {
            GameObject newGameObject = Instantiate(explodeVFX, base.transform, false);
            newGameObject.transform.position = position;
            newGameObject.AddComponent<AutoKillParticles>();
        }
    }
}
