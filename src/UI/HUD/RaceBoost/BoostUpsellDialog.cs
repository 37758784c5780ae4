using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using UnityEngine;

namespace UI.HUD.RaceBoost
{
	/// <summary>
	/// Offers the shop items that sell a race boost the player has none of. Buying one in the
	/// list closes the dialog: the boost's card then selects the boosts gained.
	/// </summary>
	public class BoostUpsellDialog : BaseDialog
	{
		[SerializeField] private Transform itemsContainer;

		private RaceBoostTemplate template;

		public void Setup(ShopItemTemplate[] upsells, string raceBoostId)
		{
			PlayerProfile player = App.Instance.Profile;
			this.template = Array.Find(GameConfigHandler.Instance.Data.RaceBoostTemplates, t => t.id == raceBoostId);

			// The items are listed as the shop lists them, their purchases traced to this upsell.
			string trafficSource = "boost_upsell_" + raceBoostId;
			foreach (ShopItemTemplate upsell in upsells)
			{
				ShopItem itemPrefab = Resources.Load<ShopItem>(upsell.Prefab);
				ShopItem item = App.Instance.RootUI.AddPrefabToLayer(itemPrefab, itemsContainer);
				item.Setup(upsell, player.MainShop, trafficSource);
			}

			player.EventBus.AddListener<ResourceAddedEvent>(HandleResourceAdded, gameObject);
		}

		private void HandleResourceAdded(ResourceAddedEvent add)
		{
			if (template != null && add.type == template.quantityCurrency && add.delta > 0)
			{
				Close();
			}
		}
	}
}
