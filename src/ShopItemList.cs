/*
 * Builds the scrolling shop from the configured shop items, keeping one ShopItem per active offer
 * and rebuilding everything in Refresh. Start picks the holiday or main PlayerShop, builds the
 * list, subscribes to bus events that can change which offers are active or visible, and runs any
 * scroll requested earlier through SetInitialScrollToItem. Refresh filters, sorts and lays out
 * items, packing items with NumPerRow above 1 side by side in shared row prefabs. ScrollToItem
 * animates the scroll view to an item and then punches its scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Logic;
using Logic.Requirements;
using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.unityui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
///     A list of shop items backed by the shop config.
/// </summary>
public class ShopItemList : MonoBehaviour
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform content;
    [SerializeField] private RectTransform rowPrefab;
    /// <summary>
    /// Optional; when set it is appended after all items on every Refresh.
    /// </summary>
    [SerializeField] private RectTransform externalLinksPrefab;

    /// <summary>
    /// Rows created by the latest Refresh, used to remove a single item without a rebuild.
    /// </summary>
    private readonly List<ShopItem> activeItems = new List<ShopItem>();
    /// <summary>
    /// Row packing state for items with NumPerRow above 1. Each Refresh starts it anew, since the
    /// old rows are destroyed.
    /// </summary>
    private RectTransform currentRow;
    private float currentRowOffset;


    private string trafficSource;
    /// <summary>
    /// Set before Start through SetInitialScrollToItem and consumed once.
    /// </summary>
    private ShopItemTemplate initialScrollToItem;

    private PlayerShop shop;
    /// <summary>
    /// Scratch list reused by Refresh and cleared at the end of each rebuild.
    /// </summary>
    private readonly List<ShopItemTemplate> tempActiveShopItems = new List<ShopItemTemplate>();

    public void SetTrafficSource(string trafficSource)
    {
        this.trafficSource = trafficSource;
    }

    private void Start()
    {
        PlayerProfile profile = App.Instance.Profile;
        // Chosen only here, so a later change of holiday mode does not switch the shop this list
        // shows.
        shop = App.Instance.Holidays.InHolidayMode ? profile.HolidayShop : profile.MainShop;

        Refresh();
        EventBus bus = App.Instance.Bus;
        bus.AddListener<StatUpdate>(HandleStatUpdate, gameObject);
        bus.AddListener<BuffsChangedEvent>(HandleBuffChanged, gameObject);
        bus.AddListener<SubscriptionAddedEvent>(HandleSubscriptionAdded, gameObject);
        bus.AddListener<SubscriptionRemovedEvent>(HandleSubscriptionRemoved, gameObject);
        bus.AddListener<ShopItemRemovedEvent>(HandleShopItemRemoved, gameObject);
        bus.AddListener<ShopItemActivatedEvent>(HandleShopItemActivated, gameObject);

        // Runs after Refresh so the target row already exists.
        if (initialScrollToItem != null)
        {
            StartCoroutine(ScrollToItem(initialScrollToItem));
            initialScrollToItem = null;
        }
    }

    private void HandleShopItemActivated(ShopItemActivatedEvent obj)
    {
        Refresh();
    }

    private void HandleShopItemRemoved(ShopItemRemovedEvent @event)
    {
        for (var i = 0; i < activeItems.Count; i++)
        {
            ShopItem item = activeItems[i];
            if (item.ShopItemTemplate != null &&
                string.Equals(item.ShopItemTemplate.Id, @event.shopItemId, StringComparison.Ordinal))
            {
                // A full-width item can be removed alone; a packed item shares a row whose layout
                // depends on its neighbours, so the whole list is rebuilt instead.
                if (item.ShopItemTemplate.NumPerRow <= 1)
                {
                    Destroy(item.gameObject);
                    // The decrement keeps the loop on the element that shifted into this index.
                    activeItems.RemoveAt(i--);
                }
                else
                {
                    Refresh();
                    break;
                }
            }
        }
    }

    private void HandleSubscriptionRemoved(SubscriptionRemovedEvent obj)
    {
        // A destroyed Unity object compares as false, so events arriving after destruction are
        // ignored.
        if (this)
        {
            Refresh();
        }
    }

    private void HandleSubscriptionAdded(SubscriptionAddedEvent obj)
    {
        if (this)
        {
            Refresh();
        }
    }

    private void HandleBuffChanged(BuffsChangedEvent obj)
    {
        if (this)
        {
            Refresh();
        }
    }

    private void HandleStatUpdate(StatUpdate stat)
    {
        if (this)
        {
            bool statMatches = false;
            // All configured items are checked, not only active ones, since a stat change can make
            // a hidden item visible.
            foreach (var si in GameConfigHandler.Instance.Data.ShopItems)
            {
                if (HasConditionsWithTrackingScopeAndStat(stat, si))
                {
                    statMatches = true;
                    break;
                }
            }

            if (statMatches)
                Refresh();
        }
    }

    /// <summary>
    /// True when any visible or unlock requirement is a stat requirement on the same scope and stat
    /// as the update.
    /// </summary>
    private static bool HasConditionsWithTrackingScopeAndStat(StatUpdate stat, ShopItemTemplate si)
    {
        foreach (Requirement r in si.VisibleRequirement)
        {
            if (r is StatRequirement req)
            {
                StatCondition condition = req.StatCondition;
                if (condition.Scope == stat.TrackingScope
                    && condition.Stat == stat.StatType)
                {
                    return true;
                }
            }
        }

        foreach (Requirement r in si.UnlockedRequirement)
        {
            if (r is StatRequirement req)
            {
                StatCondition condition = req.StatCondition;
                if (condition.Scope == stat.TrackingScope
                    && condition.Stat == stat.StatType)
                {
                    return true;
                }
            }
        }

        return false;
    }


    public void Refresh()
    {
        // Before Start has chosen the shop there is nothing to rebuild; Start builds the list.
        if (shop == null)
        {
            return;
        }

        //Destroy old stuff
        content.gameObject.DestroyChildren();
        activeItems.Clear();
        currentRow = null;
        currentRowOffset = 0f;

        //shown offers are no longer new
        shop.PlayerHasSeenOffer();

        foreach (ShopItemTemplate s in GameConfigHandler.Instance.Data.ShopItems)
        {
            ShopItemTemplate item = s;
            // Only active items that are not drone menu items, promoted IAPs or excluded from the
            // shop are listed.
            if (shop.IsShopItemActive(s) && !item.IsDroneMenuItem && !item.IsPromotedIAP && !item.ExcludedFromShop)
            {
                tempActiveShopItems.Add(s);
            }
        }

        //sort items so that special offers appear first
        tempActiveShopItems.Sort(
            (a, b) =>
            {
                // Negating the bool comparison puts special offers first; ties fall back to
                // ascending Order, so a special offer with Order 5 precedes a normal item with
                // Order 1.
                var compare = -a.IsSpecialOffer.CompareTo(b.IsSpecialOffer);
                if (compare == 0)
                    compare = a.Order.CompareTo(b.Order);
                return compare;
            });

        //Add new stuff
        foreach (ShopItemTemplate s in tempActiveShopItems)
        {
            RectTransform parent = content;

            if (s.NumPerRow > 1)
            {
                float requiredOffset = 1f / s.NumPerRow;
                // Each packed item takes 1/NumPerRow of a row, and a new row starts when the sum
                // would pass 1 by more than a small float tolerance. With NumPerRow 3, three items
                // sum to about 1.0 and share a row, while the fourth opens a new one.
                if (currentRow == null || currentRowOffset + requiredOffset - 1f > 0.00024414062f)
                {
                    currentRow = App.Instance.RootUI.AddPrefabToLayer(rowPrefab, content);
                    currentRowOffset = requiredOffset;
                }
                else
                {
                    currentRowOffset += requiredOffset;
                }

                parent = currentRow;
            }
            else
            {
                // A full-width item ends the current row, so packed items after it open a fresh
                // row.
                currentRow = null;
                currentRowOffset = 0f;
            }

            // Each template names its own prefab, loaded from Resources.
            ShopItem itemPrefab = Resources.Load<ShopItem>(s.Prefab);
            ShopItem instanceOfItem = App.Instance.RootUI.AddPrefabToLayer(itemPrefab, parent);
            activeItems.Add(instanceOfItem);
            instanceOfItem.Setup(s, shop, trafficSource);
        }

        tempActiveShopItems.Clear();

        AddExternalLinks();
    }

    private void AddExternalLinks()
    {
        if (externalLinksPrefab != null)
        {
            App.Instance.RootUI.AddPrefabToLayer(externalLinksPrefab, content);
        }
    }

    public void SetInitialScrollToItem(ShopItemTemplate item)
    {
        initialScrollToItem = item;
    }

    public IEnumerator ScrollToItem(ShopItemTemplate shopItemTemplate)
    {
        // Matches by template reference and scrolls to the first match only.
        foreach (ShopItem item in content.GetComponentsInChildren<ShopItem>())
        {
            if (item && item.ShopItemTemplate == shopItemTemplate)
            {
                yield return ScrollToItem(item);
                break;
            }
        }
    }

    internal IEnumerator ScrollToItem(ShopItem shopItem)
    {
        RectTransform itemTransform = (RectTransform) shopItem.transform;

        // give the shop items one frame to settle into their upgrade strategy
        yield return null;
        // The list or its scroll view may be destroyed during the wait, in which case the
        // coroutine stops.
        if (!this || !scrollRect)
        {
            yield break;
        }

        float normalizedItemOffset = scrollRect.GetNormalizedVerticalScrollPositionFor(itemTransform);
        // Scrolls over one second; afterwards the row's scale is punched by 0.125 for 0.4 seconds.
        Tweener tweener = scrollRect.DOVerticalNormalizedPos(normalizedItemOffset, 1f);
        yield return tweener.WaitForCompletion();
        if (!this || !shopItem)
        {
            yield break;
        }

        tweener = shopItem.transform.DOPunchScale(new Vector3(0.125f, 0.125f, 0.125f), 0.4f, 1, 1f);
        yield return tweener.WaitForCompletion();
    }
}
