using System;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui;
using com.torvinex.unityui;
using OnePF;
using UI.Vault;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	/// <summary>
	/// The shop, store purchases, insufficient funds, reward dialogs, the vault and the currency
	/// bar, each on a game started to its menu.
	/// </summary>
	public class ShopTests
	{

		static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>Starts the game on a new data folder, names the player, runs the test and
		/// resets the engine.</summary>
		static void OnMenu(Action<PlayerProfile> test)
		{
			string data = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
			try
			{
				GameBoot.Launch(data);
				RunUntil(() => Find<NameChangeDialog>() != null, 900);
				NameChangeDialog nameDialog = Find<NameChangeDialog>();
				nameDialog.NameInput.text = "Tester";
				nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
				RunUntil(() => App.Instance.ResourcesView != null && Find<NameChangeDialog>() == null, 300);
				// The menu's video offer holds the dialog queue; it is declined.
				RunUntil(() => Find<VideoPromptDialog>() != null, 300);
				Find<VideoPromptDialog>().Close();
				EngineLoop.RunFrame();
				test(App.Instance.Profile);
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		/// <summary>Clicks the ButtonSymbol that the component's serialized field names.</summary>
		static void Click(Component owner, string field)
		{
			Transform child = owner.transform.Find(field);
			Assert.NotNull(child);
			child.GetComponent<ButtonSymbol>().ButtonObject.onClick.Invoke();
		}

		static ShopItem ShopItemOf(Component parent, string id)
		{
			return parent.GetComponentsInChildren<ShopItem>().FirstOrDefault(item => item.ShopItemTemplate.Id == id);
		}

		static ShopMenu OpenShopFromCurrencyBar()
		{
			ResourcesPanel panel = Find<ResourcesPanel>();
			panel.GetComponentsInChildren<ResourceSymbol>()[0].GetComponent<ButtonSymbol>().ButtonObject.onClick.Invoke();
			RunUntil(() => Find<ShopMenu>() != null && Find<ShopMenu>().GetComponentsInChildren<ShopItem>().Length > 0, 60);
			return Find<ShopMenu>();
		}

		static void ConfirmNextDialog()
		{
			RunUntil(() => Find<ConfirmDialog>() != null, 60);
			Click(Find<ConfirmDialog>(), "ConfirmButton");
		}

		[Fact]
		public void ShopFromTheCurrencyBar_BuyingAnOfferWithCurrencySpendsItAndShowsTheChest()
		{
			OnMenu(profile =>
			{
				ShopMenu shop = OpenShopFromCurrencyBar();
				ResourcesPanel panel = Find<ResourcesPanel>();
				Assert.Equal(20, panel.PremiumCurrencyAmount);
				// A stat changing while the shop is open checks its items' requirements (the bus logs
				// what a listener throws).
				var thrown = new System.Collections.Generic.List<string>();
				Action<string> record = line => { if (line.Contains(" threw ")) thrown.Add(line); };
				Logger.LinePrinted += record;
				profile.Stats.Add(StatType.Kills, 1);
				Logger.LinePrinted -= record;
				Assert.Empty(thrown);

				Click(ShopItemOf(shop, "shop_chest_1"), "BuyButtonWithCost");
				ConfirmNextDialog();
				RunUntil(() => Find<CurrencyRewardDialog>() != null, 60);

				Assert.Equal(0, profile.Resources.Get(ResourceType._iGC));
				Assert.Equal(1500, profile.Resources.Get(ResourceType._gemstones));
				Assert.Equal(0, panel.PremiumCurrencyAmount);
				Assert.Equal(1500, panel.SoftCurrency1Amount);
				Assert.Equal(2, Find<CurrencyRewardDialog>().Rewards.Length);
				// It shows the rewards and closes by itself.
				CurrencyRewardDialog shown = Find<CurrencyRewardDialog>();
				RunUntil(() => shown.IsClosed, 900);
			});
		}

		[Fact]
		public void ShopItemSetUpAgain_OneClickConfirmsAndBuysOnce()
		{
			OnMenu(profile =>
			{
				ShopMenu shop = OpenShopFromCurrencyBar();
				ShopItem chest = ShopItemOf(shop, "shop_chest_1");
				chest.Setup(chest.ShopItemTemplate, profile.MainShop, "shop");
				Click(chest, "BuyButtonWithCost");
				ConfirmNextDialog();
				// One chest for 20 premium; once its rewards are shown no second confirmation follows.
				RunUntil(() => Find<CurrencyRewardDialog>() != null, 60);
				CurrencyRewardDialog shown = Find<CurrencyRewardDialog>();
				RunUntil(() => shown.IsClosed, 900);
				RunFrames(10);
				Assert.All(UnityEngine.Object.FindObjectsOfType<ConfirmDialog>(), dialog => Assert.True(dialog.IsClosed));
				Assert.Equal(0, profile.Resources.Get(ResourceType._iGC));
				Assert.Equal(1500, profile.Resources.Get(ResourceType._gemstones));
			});
		}

		[Fact]
		public void GachaItemWithoutAQuantityLabel_TakesABoxCountUpdate()
		{
			OnMenu(profile =>
			{
				ShopItem item = UnityEngine.Object.Instantiate(Resources.Load<ShopItem>("UIPrefabs/ShopItem"));
				UnityEngine.Object.DestroyImmediate(item.transform.Find("ItemQuantityLabel").gameObject);
				item.Setup(GameConfigHandler.Instance.Data.GetShopItemById("shop_chest_1"), profile.MainShop, "shop");
				var thrown = new System.Collections.Generic.List<string>();
				Action<string> record = line => { if (line.Contains(" threw ")) thrown.Add(line); };
				Logger.LinePrinted += record;
				App.Instance.Bus.Fire(new BoxedGachaCountUpdatedEvent());
				Logger.LinePrinted -= record;
				Assert.Empty(thrown);
			});
		}

		[Fact]
		public void ConfirmedStoreItemWithAZeroCost_ConfirmsTheStorePriceItsButtonShows()
		{
			ShopItemTemplate gems = GameConfigHandler.Instance.Data.GetShopItemById("shop_gems_1");
			try
			{
				gems.ShowConfirmation = true;
				gems.Cost = new Resource { type = ResourceType._iGC, amount = 0 };
				OnMenu(profile =>
				{
					ShopItem item = ShopItemOf(OpenShopFromCurrencyBar(), "shop_gems_1");
					Click(item, "BuyButtonNoCost");
					RunUntil(() => Find<ConfirmDialog>() != null, 60);
					string price = item.transform.Find("BuyButtonNoCost").GetComponent<UITextSymbol>().Text;
					Assert.Equal(price, Find<ConfirmDialog>().transform.Find("ConfirmButton/LabelObject").GetComponent<Text>().text);
				});
			}
			finally
			{
				gems.ShowConfirmation = false;
				gems.Cost = null;
			}
		}

		[Fact]
		public void MoneyPurchase_RefusedUnpaid_ThenPaidAwardsAndRecordsTheChest()
		{
			OnMenu(profile =>
			{
				ShopMenu shop = OpenShopFromCurrencyBar();
				Click(ShopItemOf(shop, "shop_gems_1"), "BuyButtonNoCost");
				EngineLoop.RunFrame();
				Assert.Equal(20, profile.Resources.Get(ResourceType._iGC));
				Assert.Null(profile.PurchaseRecords.GetPurchaseRecord("shop_gems_1", PurchaseRecordType.ShopItem));

				OpenIAB.PayNextPurchase();
				Click(ShopItemOf(shop, "shop_gems_1"), "BuyButtonNoCost");
				Assert.Equal(120, profile.Resources.Get(ResourceType._iGC));
				Assert.Equal(1, profile.PurchaseRecords.GetPurchaseRecord("shop_gems_1", PurchaseRecordType.ShopItem).PurchaseCount);
				Assert.NotNull(profile.PurchaseRecords.GetPurchaseRecord("chest_2", PurchaseRecordType.Chest));
				RunUntil(() => Find<GachaRewardDialog>() != null, 60);
			});
		}

		[Fact]
		public void Subscription_PaidGivesItsChestsEachDayAndHidesItsItem_UntilItExpires()
		{
			OnMenu(profile =>
			{
				ShopMenu shop = OpenShopFromCurrencyBar();
				int igc = profile.Resources.Get(ResourceType._iGC);
				Click(ShopItemOf(shop, "shop_subscription"), "BuyButtonNoCost");
				Assert.False(profile.Subscriptions.IsSubscriptionConfigActive("subscription_1"));

				// Paid while the server's clock is a minute behind the device's.
				ProfileTests.MoveServerClock(TimeSpan.FromMinutes(-1));
				OpenIAB.PayNextPurchase();
				long paid = ServerTime.Instance.GetCurrentTimeLongMs();
				Click(ShopItemOf(shop, "shop_subscription"), "BuyButtonNoCost");
				Assert.NotEmpty(profile.Buffs.FindByTag(GameConfigHandler.Instance.Data.SubscriptionConfigs[0].playerBuff.Tag));
				// It runs for its duration from the purchase on the server's clock, under the store's order.
				CurrentSubscription subscription = Assert.Single(profile.PopulateToTO().CurrentSubscriptions);
				Assert.StartsWith("stand-in-order-", subscription.orderId);
				Assert.InRange(subscription.subscriptionStartTimestamp, paid, paid + 1000);
				Assert.Equal(7 * 86400000L, subscription.subscriptionExpiryTimestamp - subscription.subscriptionStartTimestamp);
				// Its first day's seven chests come at once, and the shop no longer offers it.
				Assert.Equal(igc + 7 * 20, profile.Resources.Get(ResourceType._iGC));
				RunUntil(() => ShopItemOf(shop, "shop_subscription") == null, 10);
				// The list rebuilt without it still shows the timed offer at its top.
				EngineLoop.RunFrame();
				Assert.NotNull(ShopItemOf(shop, Assert.Single(ActiveOffers(profile.MainShop))));

				// The next day's race end brings that day's chests.
				ProfileTests.MoveServerClock(TimeSpan.FromDays(1));
				profile.EventBus.Fire(new GameStateChange { newState = GameSessionModel.GameState.Terminated });
				Assert.Equal(igc + 14 * 20, profile.Resources.Get(ResourceType._iGC));

				// Past its expiry the race end brings the six days owed up to the day it expired in;
				// then it ends with its buff, and the shop offers it again.
				ProfileTests.MoveServerClock(TimeSpan.FromDays(7));
				profile.EventBus.Fire(new GameStateChange { newState = GameSessionModel.GameState.Terminated });
				Assert.False(profile.Subscriptions.IsSubscriptionConfigActive("subscription_1"));
				Assert.Empty(profile.Buffs.FindByTag(GameConfigHandler.Instance.Data.SubscriptionConfigs[0].playerBuff.Tag));
				Assert.Equal(igc + (14 + 6 * 7) * 20, profile.Resources.Get(ResourceType._iGC));
				RunUntil(() => ShopItemOf(shop, "shop_subscription") != null, 10);
			});
		}

		[Fact]
		public void Shortfall_OpensInsufficientFundsWithTheCoveringItem_AndBuyingItBuysTheOriginal()
		{
			OnMenu(profile =>
			{
				profile.Resources.Spend(ResourceType._iGC, 15, RewardTerminal.Shop);
				ShopMenu shop = OpenShopFromCurrencyBar();
				Click(ShopItemOf(shop, "shop_chest_1"), "BuyButtonWithCost");
				RunUntil(() => Find<InsufficentFundsDialog>() != null, 60);
				InsufficentFundsDialog dialog = Find<InsufficentFundsDialog>();
				// The item the dialog made last, after the shop's own.
				ShopItem offered = UnityEngine.Object.FindObjectsOfType<ShopItem>().Last(item => item.ShopItemTemplate != null);
				Assert.Equal("shop_gems_1", offered.ShopItemTemplate.Id);

				OpenIAB.PayNextPurchase();
				Click(offered, "BuyButtonNoCost");
				// The covering chest (100) arrives and the dialog closes.
				Assert.Equal(5 + 100, profile.Resources.Get(ResourceType._iGC));
				Assert.True(dialog.IsClosed);
				// Then the original chest is bought with it.
				RunUntil(() => profile.Resources.Get(ResourceType._gemstones) == 1500, 10);
				Assert.Equal(5 + 100 - 20, profile.Resources.Get(ResourceType._iGC));
			});
		}

		[Fact]
		public void Race_SpendsAKey_WithNoneLeftTheCoveringKeysAreOfferedAndTheRaceStartsOnceBought()
		{
			OnMenu(profile =>
			{
				profile.Resources.Set(ResourceType._keys, 0, RewardTerminal.Shop);
				int premium = profile.Resources.Get(ResourceType._iGC);

				// No key: play offers the shop item that covers it, and no race starts.
				Find<MainMenu>().PlayButton.onClick.Invoke();
				RunUntil(() => Find<InsufficentFundsDialog>() != null, 60);
				Assert.Null(App.Instance.GameRunner);
				ShopItem offered = UnityEngine.Object.FindObjectsOfType<ShopItem>().Last(item => item.ShopItemTemplate != null);
				Assert.Equal("shop_keys", offered.ShopItemTemplate.Id);

				// Bought: the race starts on one of the keys, and below their cap the keys recharge.
				Click(offered, "BuyButtonWithCost");
				RunUntil(() => App.Instance.GameRunner != null, 300);
				Assert.Equal(premium - offered.ShopItemTemplate.Cost.amount, profile.Resources.Get(ResourceType._iGC));
				Assert.Equal(profile.Resources.GetCap(ResourceType._keys) - 1, profile.Resources.Get(ResourceType._keys));
				Assert.True(profile.Resources.GetTimeUntilNextKey() > TimeSpan.Zero);
				EngineLoop.RunFrame();
				Text timer = App.Instance.ResourcesView.GetComponentsInChildren<Text>().Single(t => t.name == "KeyRechargeTimeText");
				Assert.NotEqual("", timer.text);
			});
		}

		[Fact]
		public void LevelUp_ShowsTheLevelUpDialog()
		{
			OnMenu(profile =>
			{
				// The queue is static: level-ups of earlier tests' players may still be on it.
				LevelUpDialog.LevelEventQueue.Clear();
				profile.Resources.Add(ResourceType.XP, 150, true, false, RewardTerminal.DefaultRaceReward);
				RunUntil(() => Find<LevelUpDialog>() != null && Find<LevelUpDialog>().ShownLevel > 0, 60);
				Assert.Equal(2, Find<LevelUpDialog>().ShownLevel);
			});
		}

		[Fact]
		public void Vault_RacesPremiumIsShownGoingInAfterTheRace()
		{
			OnMenu(profile =>
			{
				int inVault = profile.Vault.Get(ResourceType._iGC);
				UnityEngine.Random.InitState(1);
				GameSessionModel session = HudTests.StartRace();
				// A premium pickup driven over, then the race ends.
				RunUntil(() =>
				{
					PickupModel gem = session.Pickups.Find(p => p.Definition.id == "pickup_gem");
					Input.SetPointer(true, new Vector3((gem != null ? gem.Runner.Position / 935f + 0.5f : 0.5f) * Screen.width, 0f, 0f));
					return session.SessionResources.Get(ResourceType._iGC) > 0 || session.State != GameSessionModel.GameState.Playing;
				}, 60 * 300);
				Input.SetPointer(false, Vector3.zero);
				int premium = session.SessionResources.Get(ResourceType._iGC);
				Assert.True(premium > 0, "no premium picked up");
				Assert.Equal(inVault, profile.Vault.Get(ResourceType._iGC));
				session.PlayerVehicle.Health.Kill(new DamageSource(), true);
				HudTests.FinishRace(session);

				// Back at the menu the vault opens and the race's premium goes in: half of it, rounded up.
				VaultMenu menu = null;
				RunUntil(() => (menu = Find<VaultMenu>()) != null && !profile.Vault.HasPendingAdditions(), 600);
				Assert.Equal(inVault + (premium + 1) / 2, profile.Vault.Get(ResourceType._iGC));
				EngineLoop.RunFrame();
				Assert.Equal(menu.GetDisplayedVaultResourceAmount(ResourceType._iGC), profile.Vault.Get(ResourceType._iGC));
			});
		}

		[Fact]
		public void Vault_FillsFromRaceGains_AndOpensIntoItsRewards()
		{
			OnMenu(profile =>
			{
				Assert.Equal(10, profile.Vault.Get(ResourceType._iGC));
				// A race's premium gain of 60 fills the vault by half of it.
				profile.Resources.Add(ResourceType._iGC, 60, true, false, RewardTerminal.DefaultRaceReward);
				VaultMenu menu = VaultMenu.OpenVaultMenu(VaultDisplayMode.Normal);
				RunUntil(() => !profile.Vault.HasPendingAdditions(), 60);
				EngineLoop.RunFrame();
				Assert.Equal(40, profile.Vault.Get(ResourceType._iGC));
				Assert.True(menu.transform.Find("OpenButton").gameObject.activeSelf);

				Click(menu, "OpenButton");
				ConfirmNextDialog();
				RunUntil(() => !menu, 600);
				// 80 held, 30 paid for the vault, its 40 given out; the vault starts again.
				Assert.Equal(80 - 30 + 40, profile.Resources.Get(ResourceType._iGC));
				Assert.Equal(10, profile.Vault.Get(ResourceType._iGC));
			});
		}

		[Fact]
		public void Vault_WithAnUncollectedAndAnUncappedCurrency_ShowsItsFill_BecomesOpenableThenFull()
		{
			OnMenu(profile =>
			{
				VaultTemplate template = profile.Vault.GetVaultTemplate();
				VaultCurrency[] shipped = template.collectCurrencies;
				try
				{
					// Gems that the vault does not collect, and keys that it collects without a cap.
					template.collectCurrencies = shipped.Concat(new[]
					{
						new VaultCurrency { resource = ResourceType._gemstones, maximumStorable = 50, minimumRequiredToPermitOpening = 5 },
						new VaultCurrency { resource = ResourceType._keys, IsCollectable = true, awardMultiplier = 1 },
					}).ToArray();
					var changes = new System.Collections.Generic.List<VaultChange>();
					profile.EventBus.AddListener<VaultChange>(changes.Add);
					VaultMenu menu = VaultMenu.OpenVaultMenu(VaultDisplayMode.Normal);
					EngineLoop.RunFrame();
					// Premium 10 of 100 and no keys: (10% + 0%) / 2.
					Assert.Equal("5%", menu.transform.Find("FillText").GetComponent<Text>().text);

					// Half of 20 premium brings the 20 that opening asks; half of 200 fills it to its 100.
					foreach (int gain in new[] {20, 200})
					{
						profile.Resources.Add(ResourceType._iGC, gain, true, false, RewardTerminal.DefaultRaceReward);
						RunUntil(() => !profile.Vault.HasPendingAdditions(), 60);
					}
					Assert.Equal(2, changes.Count);
					Assert.True(changes[0].nowOpenable);
					Assert.False(changes[0].nowFilled);
					Assert.True(changes[1].nowFilled);
				}
				finally
				{
					template.collectCurrencies = shipped;
				}
			});
		}
			/// <summary>Ages the shop's saved timers by the given time, as a profile saved that long
		/// ago would load.</summary>
		static void AgeShop(PlayerShop shop, TimeSpan by)
		{
			UserProfileTO saved = new UserProfileTO();
			shop.PopulateToTO(saved);
			foreach (ShopItemRecordTO record in saved.ShopItemRecords)
			{
				record.showDate = (DateTime.FromBinary(record.showDate) - by).ToBinary();
			}
			if (saved.ShopCooldownStart != DateTime.MinValue.ToBinary())
			{
				saved.ShopCooldownStart = (DateTime.FromBinary(saved.ShopCooldownStart) - by).ToBinary();
			}
			shop.PopulateFromTO(saved);
		}

		static string[] ActiveOffers(PlayerShop shop)
		{
			return GameConfigHandler.Instance.Data.ShopItems.Where(item => item.Duration > 0 && shop.IsShopItemActive(item)).Select(item => item.Id).ToArray();
		}

		[Fact]
		public void TimedOffers_ExpireStartTheCooldownAndTheNextActivates_WithTheBadgeUntilSeen()
		{
			OnMenu(profile =>
			{
				PlayerShop shop = profile.MainShop;
				// The menu's shop button carries the badge.
				ShopSpecialOfferNotificationSwitcher badge = UnityEngine.Object.Instantiate(Resources.Load<ShopSpecialOfferNotificationSwitcher>("UIPrefabs/ShopButton"));
				GameObject target = badge.transform.Find("Target").gameObject;
				// One of the two timed offers is shown, and it is new.
				string first = Assert.Single(ActiveOffers(shop));
				Assert.True(target.activeSelf);

				// Opening the shop shows the offer; the badge clears when the menu shows again.
				ShopMenu menu = OpenShopFromCurrencyBar();
				Assert.NotNull(ShopItemOf(menu, first));
				Assert.False(shop.NewOffersAvailable);
				menu.Close();
				badge.gameObject.SetActive(false);
				badge.gameObject.SetActive(true);
				Assert.False(target.activeSelf);

				// A day on, the offer has expired and the cooldown holds the next one back.
				AgeShop(shop, TimeSpan.FromSeconds(86400));
				EngineLoop.RunFrame();
				Assert.Empty(ActiveOffers(shop));
				Assert.True(shop.GetShopCooldownFinish() > DateTime.UtcNow.AddSeconds(3500));

				// An hour on, the cooldown is over and a new offer is active and flagged.
				AgeShop(shop, TimeSpan.FromSeconds(3600));
				EngineLoop.RunFrame();
				Assert.Single(ActiveOffers(shop));
				Assert.True(target.activeSelf);
			});
		}

		[Fact]
		public void TimedOffers_WithTheirOwnChestAndNoStoreChestList_AreShownCountedAndExpire()
		{
			OnMenu(profile =>
			{
				ShopItemTemplate[] offers = GameConfigHandler.Instance.Data.ShopItems.Where(item => item.Duration > 0).ToArray();
				InAppPurchaseChestTemplate[][] shipped = offers.Select(item => item.IapChest).ToArray();
				try
				{
					// The config leaves the store chest list out ("IapChest": null) of items with their own chest.
					foreach (ShopItemTemplate offer in offers)
						offer.IapChest = null;
					PlayerShop shop = profile.MainShop;
					string first = Assert.Single(ActiveOffers(shop));
					Assert.Equal(1, shop.CountActiveTimedShopItems());
					Assert.NotNull(ShopItemOf(OpenShopFromCurrencyBar(), first));
					AgeShop(shop, TimeSpan.FromSeconds(86400));
					EngineLoop.RunFrame();
					Assert.Empty(ActiveOffers(shop));
					Assert.True(shop.GetShopCooldownFinish() > DateTime.UtcNow.AddSeconds(3500));
				}
				finally
				{
					for (int i = 0; i < offers.Length; i++)
						offers[i].IapChest = shipped[i];
				}
			});
		}

		[Fact]
		public void BlockedPurchases_ShowTheBlockedPanelInsteadOfTheList()
		{
			OnMenu(profile =>
			{
				try
				{
					PlayerPrefKeys.BlockedIAPValue = true;
					PlayerPrefKeys.RefreshCaches();
					App.Instance.OpenShopMenu("test");
					RunUntil(() => Find<ShopMenu>() != null, 60);
					ShopMenu menu = Find<ShopMenu>();
					Assert.False(menu.ItemList.gameObject.activeSelf);
					Assert.True(menu.transform.Find("IAPBlockedContainer").gameObject.activeSelf);
					// A dialog over it closes back to the blocked panel.
					ConfirmDialog.ShowCannotAffordWithoutGoToShopButton();
					ConfirmNextDialog();
					EngineLoop.RunFrame();
					Assert.True(menu.transform.Find("IAPBlockedContainer").gameObject.activeSelf);
				}
				finally
				{
					PlayerPrefKeys.BlockedIAPValue = false;
					PlayerPrefKeys.RefreshCaches();
				}
			});
		}

		[Fact]
		public void CurrencyBar_EachSymbolShowsItsAmount_CountsAGainUp_AndOneTapOpensOneShop()
		{
			OnMenu(profile =>
			{
				ResourcesPanel panel = Find<ResourcesPanel>();
				Func<string, string> shown = symbol => panel.transform.Find(symbol + "/AmountLabel").GetComponent<Text>().text;
				profile.Resources.Spend(ResourceType._keys, 2, RewardTerminal.Shop);
				EngineLoop.RunFrame();
				Assert.Equal("20", shown("PremiumCurrencySymbol"));
				Assert.Equal("1,000", shown("SoftCurrency1Symbol"));
				Assert.Equal("3", shown("SoftCurrency2Symbol"));

				// A gain passes through the amounts between.
				profile.Resources.Add(ResourceType._iGC, 100, true, false, RewardTerminal.Shop);
				RunUntil(() => shown("PremiumCurrencySymbol") != "20", 60);
				Assert.InRange(int.Parse(shown("PremiumCurrencySymbol")), 21, 119);
				RunUntil(() => shown("PremiumCurrencySymbol") == "120", 120);

				// Spent while the next gain counts up, the amount ends at what is left.
				profile.Resources.Add(ResourceType._iGC, 100, true, false, RewardTerminal.Shop);
				RunFrames(10);
				profile.Resources.Spend(ResourceType._iGC, 50, RewardTerminal.Shop);
				RunFrames(150);
				Assert.Equal("170", shown("PremiumCurrencySymbol"));

				// With a delay before the count, the pop comes once the count has ended.
				ResourceSymbol premium = panel.transform.Find("PremiumCurrencySymbol").GetComponent<ResourceSymbol>();
				premium.TallyDelay = 0.5f;
				premium.TallyPop = true;
				profile.Resources.Add(ResourceType._iGC, 100, true, false, RewardTerminal.Shop);
				RunUntil(() => premium.transform.localScale.x > 1f, 180);
				Assert.Equal("270", shown("PremiumCurrencySymbol"));

				panel.transform.Find("SoftCurrency2Symbol").GetComponent<Button>().onClick.Invoke();
				RunUntil(() => Find<ShopMenu>() != null, 60);
				Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopMenu>());
			});
		}

		[Fact]
		public void CurrencyBar_KeyRechargeTimerShowsBelowTheCapAndHidesWhenTheKeyArrives()
		{
			OnMenu(profile =>
			{
				ResourcesPanel panel = Find<ResourcesPanel>();
				Text timer = panel.transform.Find("KeyRechargeTimeText").GetComponent<Text>();
				EngineLoop.RunFrame();
				Assert.False(timer.gameObject.activeSelf);

				profile.Resources.Spend(ResourceType._keys, 1, RewardTerminal.Shop);
				EngineLoop.RunFrame();
				Assert.True(timer.gameObject.activeSelf);
				Assert.Equal(4, panel.SoftCurrency2Amount);
				// The time until the key, as it was when the frame ran: half an hour, less the moments gone.
				Assert.Matches(@"^(29m \d\ds|30m 00s)$", timer.text);

				// Half an hour on the server's clock brings the key back.
				ServerTime.Instance.SetCurrentTime(DateUtils.DateTimeToUnixMs(ServerTime.Instance.GetCurrentTime().AddSeconds(1800)));
				EngineLoop.RunFrame();
				EngineLoop.RunFrame();
				Assert.Equal(5, profile.Resources.Get(ResourceType._keys));
				Assert.Equal(5, panel.SoftCurrency2Amount);
				Assert.False(timer.gameObject.activeSelf);
			});
		}

		[Fact]
		public void LeaguePromotion_ShowsTheLeaguesLeftAndReachedWithItsRewards_ThenTheLeagueView()
		{
			OnMenu(profile =>
			{
				ResourcesPanel panel = Find<ResourcesPanel>();
				int gems = profile.Resources.Get(ResourceType._gemstones);
				int igc = profile.Resources.Get(ResourceType._iGC);
				profile.LeaguePromotion(2);
				// The left league's rewards are the profile's; the bar shows them with the dialog.
				Assert.Equal(gems + 1000, profile.Resources.Get(ResourceType._gemstones));
				Assert.Equal(gems, panel.SoftCurrency1Amount);
				RunUntil(() => Find<LeaguePromotionDialog>() != null, 60);
				LeaguePromotionDialog dialog = Find<LeaguePromotionDialog>();
				Assert.Equal("1", dialog.transform.Find("FromTierText").GetComponent<Text>().text);
				Assert.Equal("2", dialog.transform.Find("ToTierText").GetComponent<Text>().text);
				Assert.Equal(new[] { "1,000", "10" }, dialog.transform.Find("Rewards").GetComponentsInChildren<ResourceSymbol>().Select(r => r.transform.Find("AmountLabel").GetComponent<Text>().text));
				Assert.Equal(gems + 1000, panel.SoftCurrency1Amount);
				Assert.Equal(igc + 10, panel.PremiumCurrencyAmount);

				Click(dialog, "ContinueButton");
				Assert.True(dialog.IsClosed);
				RunUntil(() => Find<LeagueViewDialog>() != null, 60);
			});
		}
	}
}
