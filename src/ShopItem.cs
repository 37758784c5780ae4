/*
 * Fills one shop row from a ShopItemTemplate and turns its buy buttons into purchases through
 * PlayerShop. Update reads ShopItemTemplate every frame, so Setup is expected to run before the
 * row updates. Setup can be called again on the same object, and each subscription it makes is
 * removed or guarded before being added so repeated calls do not stack handlers. Chest items take
 * one of three display paths: a plain chest shows quantity, reward symbols and a value splash, a
 * gacha chest shows box progress kept current by bus events, and no chest hides the quantity.
 * Store price updates and gacha count events redraw parts of the row until OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic;
using Logic.Requirements;
using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.ui;
using com.torvinex.unityui;
using TorviNex.Linq;
using UnityEngine;
using UnityEngine.UI;

//Container for shop item in ShopMenu
public class ShopItem : MonoBehaviour
{
    //required
    [SerializeField] private Image itemImage;
    [SerializeField] private AspectRatioFitter itemImageAspectRatioFitter;
    [SerializeField] private Text nameLabel;
    [SerializeField] private Text descriptionLabel;
    [SerializeField] private Text itemQuantityLabel;
    [SerializeField] private Image itemProgressImage;
    [SerializeField] private ButtonSymbol buyButtonWithCost;
    [SerializeField] private ButtonSymbol buyButtonNoCost;
    [SerializeField] private ResourceSymbol costResource;
    [SerializeField] private GameObject lockedOverlay;

    //optional
    [SerializeField] private ResourceSymbol[] ResourceSymbols;
    [SerializeField] private Text durationLabel;
    [SerializeField] private GameObject valueSplash;
    [SerializeField] private Image valueSplashImg;
    [SerializeField] private Text valueLabel;
    [SerializeField] private Button moreInfoBtn;
    [SerializeField] VehicleDisplayUI vehicleDisplay;

    public ShopItemTemplate ShopItemTemplate { get; private set; }

    /// <summary>
    /// Kept so CheckChestStatus can redraw the box gacha progress.
    /// </summary>
    private ChestTemplate boxGachaChestTemplate;
    /// <summary>
    /// Set once the gacha bus listener is registered, so repeated Setup calls add it once and
    /// OnDestroy removes it only if it was added.
    /// </summary>
    private bool boxListenerAdded;
    private PlayerShop playerShop;
    /// <summary>
    /// Passed through to BuyShopItem on every purchase made from this row.
    /// </summary>
    private string trafficSource;

    internal void Setup(ShopItemTemplate itemTemplate, PlayerShop playerShop, string trafficSource)
    {
        this.playerShop = playerShop;
        this.trafficSource = trafficSource;

        // Unsubscribing first keeps a single handler when Setup runs again on the same row.
        PangolinIAP.PricesUpdated -= PangolinIapOnPricesUpdated;
        PangolinIAP.PricesUpdated += PangolinIapOnPricesUpdated;

        ShopItemTemplate = itemTemplate;

        if (itemImage)
        {
            ResourceCache.LoadSpriteIntoImage(itemTemplate.Image, itemImage);

            if (itemImageAspectRatioFitter)
            {
                // Reads the sprite back from the image after loading it; a 200 by 100 sprite rect
                // gives an aspect ratio of 2.
                var sprite = itemImage.sprite;
                itemImageAspectRatioFitter.aspectRatio = sprite.rect.width / sprite.rect.height;
            }
        }

        if (nameLabel)
        {
            nameLabel.text = Lang.Tran(itemTemplate.Name);
        }
        if (descriptionLabel)
        {
            descriptionLabel.text = Lang.Tran(itemTemplate.Description);
        }

        // A cost counts only when present and above zero; exactly one of the two buy buttons is
        // shown based on this.
        bool haveCost = HaveCost();
        if (costResource && haveCost)
        {
            costResource.Set(itemTemplate.Cost.type, itemTemplate.Cost.amount, 0, 0);
        }

        GameObjectUtils.SetActiveIfExists(buyButtonNoCost, !haveCost);
        GameObjectUtils.SetActiveIfExists(buyButtonWithCost, haveCost);

        if (moreInfoBtn != null)
        {
            moreInfoBtn.gameObject.SetActive(!string.IsNullOrEmpty(itemTemplate.MoreInfoText_id));
            // The listener of an earlier Setup call is dropped, so one tap opens one dialog for
            // the item set last.
            moreInfoBtn.onClick.RemoveAllListeners();
            moreInfoBtn.onClick.AddListener(
                () =>
                {
                    // Resolved at tap time, so the dialog shows whatever price the store reports
                    // then; with no IAP chest the Price slot is empty.
                    InAppPurchaseChestTemplate iapTemplate = playerShop.GetIapChestTemplate(itemTemplate);

                    string price = string.Empty;
                    if (iapTemplate != null)
                    {
                        price = PangolinIAP.GetPriceStr(iapTemplate.sku);
                    }

                    ConfirmDialog.AppendSequence(new ConfirmDialog.Parameters(
                        Lang.Tran(itemTemplate.MoreInfoText_id, "Price", price),
                        Lang.Tran("CallToAction_OK"),
                        null, null,
                        "UIPrefabs/MoreInfoDialog"));
                }
            );
        }

        // A positive Duration shows the countdown label, which Update rewrites each frame.
        bool hasDuration = itemTemplate.Duration > 0;

        if (durationLabel != null)
        {
            durationLabel.gameObject.SetActive(hasDuration);
        }

        // Three display paths follow: a chest that is not gacha, a gacha chest, or no chest at
        // all.
        ChestTemplate chestTemplate = playerShop.GetChest(itemTemplate);
        if (chestTemplate != null && chestTemplate.chestType != ChestType.Gacha)
        {
            int chestCurrencyAmount = RewardUtil.GetChestCurrencyAmount(itemTemplate, playerShop);
            if (itemQuantityLabel != null)
            {
                // A positive amount such as 1500 becomes x1,500 through the fallback pattern; zero
                // clears the label.
                itemQuantityLabel.text = chestCurrencyAmount > 0
                    ? Lang.Tran("quantity-times-number", "Quantity", StringUtils.AddCommasToNumber(chestCurrencyAmount), "x[Quantity]")
                    : string.Empty;
            }
            else if (chestTemplate.GetRewards().Any())
            {
                // Reward symbols are filled only when there is no quantity label. With
                // showResources off the array is empty, so every slot is hidden below.
                Reward[] rewards = itemTemplate.showResources
                    ? chestTemplate.GetRewards()
                        .FindAll(s => s is CurrencyReward || s is PlayerBuffReward)
                    : new Reward[0];
                // Slot i shows reward i and slots past the last reward are hidden; for example 2
                // rewards and 4 slots leave slots 2 and 3 off.
                for (int i = 0; i < ResourceSymbols.Length; i++)
                {
                    CurrencyReward currencyReward = null;
                    PlayerBuffReward playerBuffReward = null;
                    if (i < rewards.Length)
                    {
                        currencyReward = rewards[i] as CurrencyReward;
                        playerBuffReward = rewards[i] as PlayerBuffReward;
                    }

                    if (currencyReward != null)
                    {
                        GameObjectUtils.SetActiveIfExists(ResourceSymbols[i], true);

                        ResourceSymbols[i].Set(currencyReward.Currency.type,
                            RewardUtil.GetModifiedRewardAmountAtCurrentLevel(currencyReward));
                    }
                    else if (playerBuffReward != null)
                    {
                        GameObjectUtils.SetActiveIfExists(ResourceSymbols[i], true);
                        ResourceSymbols[i].Set(playerBuffReward.PlayerBuff);
                    }
                    else
                    {
                        GameObjectUtils.SetActiveIfExists(ResourceSymbols[i], false);
                    }
                }
            }

            if (valueLabel != null && valueSplash != null && valueSplashImg != null)
            {
                // The splash needs both a positive value and a translation; a value of 20 renders
                // as +20%! with the fallback pattern.
                if (chestTemplate.ChestValueAmount > 0 && chestTemplate.ChestValueTranslation != null)
                {
                    ResourceCache.LoadSpriteIntoImage(chestTemplate.ChestValueSprite, valueSplashImg);
                    valueSplash.SetActive(true);
                    valueLabel.text = Lang.Tran(chestTemplate.ChestValueTranslation.id, "value",
                        chestTemplate.ChestValueAmount.ToString(), "+[value]%!");
                }
                else
                {
                    valueSplash.SetActive(false);
                }
            }
        }
        else if (chestTemplate != null)
        {
            // Draws the progress now; the listener registered below redraws it when the gacha
            // count changes.
            UpdateBoxGachaStatus(chestTemplate);
            GachaSpinner gachaSpinner = GetComponent<GachaSpinner>();
            if (gachaSpinner != null)
            {
                gachaSpinner.SetChest(chestTemplate);
            }

            if (!boxListenerAdded)
            {
                boxListenerAdded = true;
                App.Instance.Bus.AddListener<BoxedGachaCountUpdatedEvent>(CheckChestStatus);
            }
        }
        else
        {
            // With no chest there is no quantity to show, so the label is hidden.
            GameObjectUtils.SetActiveIfExists((Component) itemQuantityLabel, false);
        }

        if (vehicleDisplay)
        {
            bool hasVehicleBodyDisplay = itemTemplate.vehicleBodyDisplay != null;
            vehicleDisplay.gameObject.SetActive(hasVehicleBodyDisplay);
            if (hasVehicleBodyDisplay)
            {
                vehicleDisplay.Set(itemTemplate.vehicleBodyDisplay);
            }
        }

        if (buyButtonWithCost != null)
        {
            // Both buttons share one handler; which one is visible depends on HaveCost. Removing
            // before adding keeps one handler, so one click buys once even if Setup is called again.
            buyButtonWithCost.OnClick.RemoveListener(BuyButtonHandler);
            buyButtonWithCost.OnClick.AddListener(BuyButtonHandler);
        }

        if (buyButtonNoCost != null)
        {
            buyButtonNoCost.OnClick.RemoveListener(BuyButtonHandler);
            buyButtonNoCost.OnClick.AddListener(BuyButtonHandler);
        }

        // Sets the no-cost button text after both buttons are wired; PricesUpdated calls it again
        // when store prices arrive.
        UpdateBuyButtonNoCostWithPrice();

        // The overlay stays visible while the unlock requirements fail for the current profile.
        GameObjectUtils.SetActiveIfExists(lockedOverlay, !Requirements.AreValid(itemTemplate.UnlockedRequirement, App.Instance.Profile, itemTemplate));
    }

    /// <summary>
    /// Labels the no-cost button with, in order of preference, the store price of its IAP chest, OK
    /// when IsAppleMusicUpsell is set, or Buy. Items with a cost keep their label unchanged.
    /// </summary>
    private void UpdateBuyButtonNoCostWithPrice()
    {
        if (buyButtonNoCost != null)
        {
            UITextSymbol buyButtonText = buyButtonNoCost.GetComponent<UITextSymbol>();

            if (!HaveCost())
            {
                InAppPurchaseChestTemplate iapTemplate = playerShop.GetIapChestTemplate(ShopItemTemplate);
                if (iapTemplate != null)
                {
                    buyButtonText.Text = PangolinIAP.GetPriceStr(iapTemplate.sku);
                }
                else if (ShopItemTemplate.IsAppleMusicUpsell)
                {
                    buyButtonText.Text = Lang.Tran("CallToAction_OK", "OK");
                }
                else
                {
                    buyButtonText.Text = Lang.Tran("button-buy", "Buy");
                }
            }
        }
    }

    private bool HaveCost()
    {
        return ShopItemTemplate.Cost != null && ShopItemTemplate.Cost.amount > 0;
    }

    /// <summary>
    /// Runs every frame while the row is active, so the remaining time ticks down live; once expiry
    /// is reached the label switches to the about to expire text.
    /// </summary>
    private void Update()
    {
        if (ShopItemTemplate.Duration > 0 && durationLabel != null)
        {
            DateTime expire = playerShop.GetExpiryTime(ShopItemTemplate);
            DateTime timeNow = playerShop.Profile.Time.GetUtcNow();
            if (expire > timeNow)
            {
                TimeSpan remain = expire - timeNow;
                durationLabel.text = Lang.Tran("shop-item-timelimit", "date", DateUtils.CreateFriendlyTimeSpanString(remain), "[date]\nremaining");
            }
            else
            {
                durationLabel.text = Lang.Tran("shop-item-timelimit-abouttogo", "About to expire!");
            }
        }
    }

    /// <summary>
    /// Removes the bus listener only if Setup added it, and always drops the price handler.
    /// </summary>
    private void OnDestroy()
    {
        if (boxListenerAdded)
        {
            App.Instance.Bus.RemoveListener<BoxedGachaCountUpdatedEvent>(CheckChestStatus);
        }

        PangolinIAP.PricesUpdated -= PangolinIapOnPricesUpdated;
    }

    private void PangolinIapOnPricesUpdated()
    {
        UpdateBuyButtonNoCostWithPrice();
    }

    /// <summary>
    /// The event payload is ignored; the chest stored by the last UpdateBoxGachaStatus call is
    /// redrawn.
    /// </summary>
    private void CheckChestStatus(BoxedGachaCountUpdatedEvent e)
    {
        UpdateBoxGachaStatus(boxGachaChestTemplate);
    }

    private void UpdateBoxGachaStatus(ChestTemplate chestTemplate)
    {
        // Both counts are measured from MinBoxGacha. Example: 50 box items, MinBoxGacha 10 and
        // MaxBoxGacha 40 give min(40, 30) = 30; 25 items consumed give 15, so the label reads
        // 15/30 and the fill is 0.5.
        int numTotalGachaItems = Mathf.Min(RewardUtil.GetTotalBoxItems(chestTemplate) - ShopItemTemplate.MinBoxGacha, ShopItemTemplate.MaxBoxGacha - ShopItemTemplate.MinBoxGacha);
        int numPurchasedItems = App.Instance.Profile.RewardCounter.GetNumberOfChestItemsConsumed(chestTemplate) - ShopItemTemplate.MinBoxGacha;

        boxGachaChestTemplate = chestTemplate;
        if (itemQuantityLabel)
        {
            var table = new Dictionary<string, string>() {
                {"NumRemaining", StringUtils.AddCommasToNumber(numPurchasedItems)},
                {"TotalAtStart", StringUtils.AddCommasToNumber(numTotalGachaItems)}
            };
            itemQuantityLabel.text = Lang.Tran("boxgacha-number-of-number", table, "[NumRemaining]/[TotalAtStart]");
        }

        if (itemProgressImage != null)
        {
            itemProgressImage.fillAmount = (float)numPurchasedItems / numTotalGachaItems;
        }

        // In Setup this runs after a buy button was shown, so a finished gacha ends up with no buy
        // button.
        bool hasGachaConcluded = chestTemplate != null && chestTemplate.chestType == ChestType.Gacha &&
                                 numPurchasedItems >= numTotalGachaItems;
        if (hasGachaConcluded)
        {
            GameObjectUtils.SetActiveIfExists(buyButtonNoCost, false);
            GameObjectUtils.SetActiveIfExists(buyButtonWithCost, false);
        }
    }

    /// <summary>
    /// Captures the template at click time so the purchase uses the item shown when tapped.
    /// </summary>
    private void BuyButtonHandler()
    {
        ShopItemTemplate itemTemplate = ShopItemTemplate;
        Action completeAction = () =>
        {
            // Buys as a real operation with the stored traffic source; the result is only logged
            // here.
            PlayerProfile.BuyResult result = playerShop.BuyShopItem(itemTemplate, OpTypes.Real, trafficSource);
            Logger.Info("UI", "IAP BuyShopItem result=", result);
        };



        // Without confirmation an affordable item is bought immediately, while an unaffordable
        // cost goes through DoConfirm with the buy as its confirm action.
        if (!itemTemplate.ShowConfirmation)
        {
            Resource cost = itemTemplate.Cost;
            if (cost != null && !App.Instance.Profile.Resources.CanAfford(cost))
            {
                // Insufficient resource. Show a dialog that explains the situation.
                // Since they are here, they probably clicked on a buy button. Their 
                // intent is to buy it. So on confirm, we also buy.
                ConfirmDialog.DoConfirm(cost, completeAction, Lang.Tran(itemTemplate.Name));
            }
            else
            {
                // Enough left. Just do the buy!
                completeAction();
            }
        }
        else
        {
            InAppPurchaseChestTemplate iapTemplate = playerShop.GetIapChestTemplate(itemTemplate);
            // A cost counts only above zero, as on the buttons; otherwise the store price is
            // confirmed.
            if (HaveCost())
            {
                //This item has a cost - show this in the confirmation box
                Resource resource = itemTemplate.Cost;
                ConfirmDialog.DoConfirm(resource, completeAction, Lang.Tran(itemTemplate.Name));
            }
            else if (iapTemplate != null)
            {
                string price = PangolinIAP.GetPriceStr(iapTemplate.sku);
                string text = Lang.Tran(itemTemplate.Name);

                // Shows the store price string with the translated item name.
                ConfirmDialog.DoConfirm(price, completeAction, null, text);
            }
            else
            {
                // With neither a cost nor a store item, a generic Buy confirmation is shown.
                ConfirmDialog.DoConfirm(Lang.Tran("button-buy", "Buy"), completeAction);
            }
        }
    }
}
