/*
 * Shows or hides a notification object depending on whether the main or holiday shop, chosen by a
 * serialized flag, reports new offers.
 */
using com.torvinex.eventbus;
using com.torvinex.pangolin.events;
using UnityEngine;

namespace com.torvinex.pangolin.ui
{
    public class ShopSpecialOfferNotificationSwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject target;

        [SerializeField] private bool holidayModeOffers;

        /// <summary>
        /// Listeners are registered in Awake and tied to this gameObject, while OnEnable also
        /// redraws so the badge is current whenever the object is shown.
        /// </summary>
        private void Awake()
        {
            EventBus bus = App.Instance.Bus;
            bus.AddListener<ShopItemActivatedEvent>(HandleItemActivated, gameObject);
            bus.AddListener<ShopItemRemovedEvent>(HandleItemRemoved, gameObject);
            bus.AddListener<ShopItemNotificationUpdate>(HandleNotificationUpdate, gameObject);
        }

        private void OnEnable()
        {
            UpdateNotification();
        }

        private void HandleNotificationUpdate(ShopItemNotificationUpdate obj)
        {
            UpdateNotification();
        }

        private void HandleItemActivated(ShopItemActivatedEvent activation)
        {
            UpdateNotification();
        }

        private void HandleItemRemoved(ShopItemRemovedEvent activation)
        {
            UpdateNotification();
        }

        private void UpdateNotification()
        {
            PlayerProfile profile = App.Instance.Profile;

            // The serialized flag alone picks the shop, regardless of whether holiday mode is
            // currently on.
            PlayerShop shop = holidayModeOffers ? profile.HolidayShop : profile.MainShop;
            GameObjectUtils.SetActiveIfExists(target, shop.NewOffersAvailable);
        }
    }
}
