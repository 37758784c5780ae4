/*
 * Boots the game to the main menu as a new player on a fresh data folder, then runs profile logic
 * directly against that player's profile. The tests cover saves, resources, key recharge, levels,
 * missions and ranks, chests, the vault, requirements and item upgrades. LoadWithFreshUtil reads
 * the profile back from disk through a new PlayerProfileUtil, so a save is checked apart from the
 * live profile. MoveServerClock shifts ServerTime so time-based refills and daily refreshes happen
 * at once.
 */
using System;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using Logic.Requirements;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	public class ProfileTests
	{
		/// <summary>
		/// One day in milliseconds: 24 × 3600 × 1000 = 86,400,000.
		/// </summary>
		const long Day = 24L * 3600 * 1000;

		/// <summary>Boots the game to the main menu on a fresh data folder, runs the body with the
		/// new player's profile, and cleans up.</summary>
		static void WithNewPlayer(Action<string, PlayerProfile> body)
		{
			string data = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N"));
			try
			{
				GameBoot.Launch(data);
				// Terms are accepted on every frame, because the prompt can appear on any of the
				// up to 900 frames before the menu.
				for (int frame = 0; frame < 900 && UnityEngine.Object.FindObjectOfType<MainMenu>() == null; frame++)
				{
					EngineLoop.RunFrame();
					Program.AcceptTerms();
				}
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());
				body(data, App.Instance.Profile);
			}
			finally
			{
				// The engine loop is reset before the folder is deleted, and both run even if the
				// body fails.
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		static PlayerProfile LoadWithFreshUtil()
		{
			// A new util with its own EventBus shares no state with App.Instance, so the loaded
			// profile comes only from disk.
			var util = new PlayerProfileUtil(new com.torvinex.eventbus.EventBus());
			util.LoadFromDisk();
			return util.Profile;
		}

		[Fact]
		public void ChangedNewPlayerSurvivesSaveAndLoad_DamagedMainSaveFallsBackToBackup()
		{
			WithNewPlayer((data, profile) =>
			{
				PlayerUpgrades upgradeSet = GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet;
				int gems = profile.Resources.Get(ResourceType._gemstones);
				int igc = profile.Resources.Get(ResourceType._iGC);
				int vaultBefore = profile.Vault.Get(ResourceType._iGC);
				PlayerMissions.MissionEntry mission = profile.Missions.GetActiveMission("mission_1");
				Assert.NotNull(mission);

				Assert.Equal(PlayerItemUpgrades.UpgradeResult.Success, profile.ItemUpgrades.Upgrade(upgradeSet, UpgradeType.MAGNET, OpTypes.Real));
				profile.Resources.Add(ResourceType._iGC, 40, false, false, RewardTerminal.Shop);
				while (profile.Vault.HasPendingAdditions())
					profile.Vault.ProcessVaultAddition();
				profile.Stats.Add(StatType.Kills, 3);
				profile.EventBus.Fire(new PurchaseConsumedEvent {shopItemId = "shop_gems_1", chestId = "chest_2", skuId = "sku_1"});
				long now = ServerTime.Instance.GetCurrentTimeLongMs();
				profile.Subscriptions.AddSubscription(new SubscriptionReward
				{
					OrderId = "order-1", SubscriptionConfigId = "subscription_1",
					SubscriptionConfig = GameConfigHandler.Instance.Data.SubscriptionConfigs[0],
					SubscriptionStartTimestamp = now, SubscriptionExpiryTimestamp = now + 7 * Day,
				});
				// The first MAGNET upgrade cost 100 gems.
				Assert.Equal(gems - 100, profile.Resources.Get(ResourceType._gemstones));
				// The 40 iGC added through the shop put 20 into the vault once the pending
				// additions were processed.
				Assert.Equal(vaultBefore + 20, profile.Vault.Get(ResourceType._iGC));
				Assert.Equal(3, mission.Entry.Current - mission.Entry.Start);
				int keys = profile.Resources.Get(ResourceType._keys);
				// The subscription's first period pays its seven chests of 20 at once.
				igc += 40 + 7 * 20;
				Assert.Equal(igc, profile.Resources.Get(ResourceType._iGC));
				// Two saves are made so that both the main save and the one used as a fallback
				// hold the changed state.
				App.Instance.ProfileUtil.SaveAndSend();
				App.Instance.ProfileUtil.SaveAndSend();

				// The first pass loads the intact save. The second overwrites the main save with
				// four bytes, and the same values must come back from the fallback.
				foreach (bool damaged in new[] {false, true})
				{
					if (damaged)
						File.WriteAllBytes(Path.Combine(data, "UserProfile.sav"), new byte[] {1, 2, 3, 4});
					PlayerProfile loaded = LoadWithFreshUtil();
					Assert.Equal(profile.LocalClide, loaded.LocalClide);
					Assert.Equal(gems - 100, loaded.Resources.Get(ResourceType._gemstones));
					Assert.Equal(igc, loaded.Resources.Get(ResourceType._iGC));
					Assert.Equal(keys, loaded.Resources.Get(ResourceType._keys));
					Assert.Equal(3, loaded.Stats.Get(StatType.Kills));
					Assert.Equal(1, loaded.ItemUpgrades.GetUpgradeLevel(UpgradeType.MAGNET));
					Assert.Equal(1, loaded.PurchaseRecords.GetPurchaseRecord("shop_gems_1", PurchaseRecordType.ShopItem).PurchaseCount);
					Assert.True(loaded.Subscriptions.DoesSubscriptionExist("order-1"));
					Assert.Equal(vaultBefore + 20, loaded.Vault.Get(ResourceType._iGC));
					PlayerMissions.MissionEntry loadedMission = loaded.Missions.GetActiveMission("mission_1");
					Assert.Equal(mission.Entry.Start, loadedMission.Entry.Start);
					Assert.Equal(mission.Entry.Current, loadedMission.Entry.Current);
				}
				// A main save that cannot be read, held open by another process, falls back too.
				using (new FileStream(Path.Combine(data, "UserProfile.sav"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
					Assert.Equal(igc, LoadWithFreshUtil().Resources.Get(ResourceType._iGC));
			});
		}
	

		internal static void MoveServerClock(TimeSpan by)
		{
			// The offset is added to the current server time and set back in Unix milliseconds.
			ServerTime.Instance.SetCurrentTime(DateUtils.DateTimeToUnixMs(ServerTime.Instance.GetCurrentTime() + by));
		}

		[Fact]
		public void Resources_CapsSpendLevelUpsAndKeyRecharge()
		{
			WithNewPlayer((data, profile) =>
			{
				IPlayerResources resources = profile.Resources;
				Assert.Equal(5, resources.Get(ResourceType._keys));
				// Keys are already at the cap of 5, so adding 3 adds 0.
				Assert.Equal(0, resources.Add(ResourceType._keys, 3, false, false, RewardTerminal.Shop));
				Assert.Equal(5, resources.Get(ResourceType._keys));

				resources.Spend(ResourceType._keys, 2, RewardTerminal.RaceEnd);
				Assert.False(resources.CanAfford(ResourceType._keys, 4));
				Assert.True(resources.CanAfford(new Resource {type = ResourceType._keys, amount = 3}));
				// With 3 keys left after spending 2, 1801 seconds recharges one key to reach 4,
				// and the next key is then 1789 to 1800 seconds away.
				MoveServerClock(TimeSpan.FromSeconds(1801));
				resources.CheckForKeyRefresh();
				Assert.Equal(4, resources.Get(ResourceType._keys));
				Assert.InRange(resources.GetTimeUntilNextKey().TotalSeconds, 1789, 1800);
				// Five more hours refill the keys to the cap, and at the cap the time to the next
				// key is zero.
				MoveServerClock(TimeSpan.FromHours(5));
				resources.CheckForKeyRefresh();
				Assert.Equal(5, resources.Get(ResourceType._keys));
				Assert.Equal(TimeSpan.Zero, resources.GetTimeUntilNextKey());

				var levelUps = new System.Collections.Generic.List<LevelUpEvent>();
				profile.EventBus.AddListener<LevelUpEvent>(levelUps.Add);
				// 350 XP take the player from level 1 to 3 but fire only one LevelUpEvent, with
				// OldLevel 1 and NewLevel 3.
				resources.Add(ResourceType.XP, 350, false, false, RewardTerminal.RaceEnd);
				Assert.Equal(3, resources.Level);
				Assert.Single(levelUps);
				Assert.Equal(1, levelUps[0].OldLevel);
				Assert.Equal(3, levelUps[0].NewLevel);
			});
		}

		[Fact]
		public void Missions_ProgressFromStatsResolveWithTheRankAndRefreshOnTheNextDay()
		{
			WithNewPlayer((data, profile) =>
			{
				var log = new System.Collections.Generic.List<string>();
				Action<string> record = log.Add;
				Logger.LinePrinted += record;
				try
				{
					PlayerMissions missions = profile.Missions;
					PlayerMissions.MissionEntry races = missions.GetActiveMission("mission_4");
					// The metres a race ends with (GameRunner's MetresTravelled) drive the distance mission.
					PlayerMissions.MissionEntry distance = missions.GetActiveMission("mission_3");
					profile.Stats.Add(StatType.MetresTravelled, 700);
					Assert.Equal(700, distance.Entry.Current - distance.Entry.Start);
					profile.Stats.Add(StatType.RACES_COMPLETED, 2);
					// Two races do not meet the mission yet, so resolving finds nothing and
					// nothing is logged as complete.
					Assert.Empty(missions.ResolveMissions(MissionCategoryType.Stat, false, OpTypes.Real));
					Assert.DoesNotContain(log, l => l.Contains("mission.complete"));

					// Met: recorded as complete, then resolved by its own category only.
					profile.Stats.Add(StatType.RACES_COMPLETED, 1);
					Assert.Equal(3, races.Entry.Current - races.Entry.Start);
					Assert.Single(log, l => l.Contains("mission.complete") && l.Contains("mission_4"));
					Assert.Empty(missions.ResolveMissions(MissionCategoryType.Resource, false, OpTypes.Real));
					// A Fake resolve returns the met mission but leaves it unclaimed, as the next
					// assert shows.
					Assert.Single(missions.ResolveMissions(MissionCategoryType.Stat, false, OpTypes.Fake));
					Assert.False(races.Entry.Complete);
					var resolved = new System.Collections.Generic.List<MissionResolved>();
					var ranks = new System.Collections.Generic.List<string>();
					profile.EventBus.AddListener<MissionResolved>(resolved.Add);
					profile.EventBus.AddListener<MissionRankComplete>(e => ranks.Add("complete " + e.missionRank.id));
					profile.EventBus.AddListener<MissionRankStarted>(e => ranks.Add("started " + e.missionRank.id));
					Assert.Equal("rank_1", missions.CurrentRank.id);
					Assert.Equal(new[] {races}, missions.ResolveMissions(MissionCategoryType.Stat, false, OpTypes.Real).ToArray());
					Assert.True(races.Entry.Complete);
					Assert.Single(resolved);
					Assert.Single(log, l => l.Contains("mission.claimed") && l.Contains("mission_4"));
					// A claimed mission is not returned again.
					Assert.Empty(missions.ResolveMissions(MissionCategoryType.Stat, false, OpTypes.Real));

					// Its star reached what rank_1 asks: the stars went on it and rank_2 started.
					Assert.Equal(new[] {"complete rank_1", "started rank_2"}, ranks);
					Assert.Equal(0, profile.Resources.Get(ResourceType.MissionStar));
					Assert.Equal("rank_2", missions.CurrentRank.id);

					missions.CheckForJobRefresh();
					// On the same day the refresh keeps the same entry object.
					Assert.Same(races, missions.GetActiveMission("mission_4"));
					MoveServerClock(TimeSpan.FromDays(1));
					missions.CheckForJobRefresh();
					PlayerMissions.MissionEntry fresh = missions.GetActiveMission("mission_4");
					Assert.False(fresh.Entry.Complete);
					// The new entry starts from the current race total of 3, so earlier races do
					// not count toward it.
					Assert.Equal(3, fresh.Entry.Start);
					Assert.Contains(log, l => l.Contains("mission.start") && l.Contains("mission_4"));
				}
				finally
				{
					Logger.LinePrinted -= record;
				}
			});
		}

		[Fact]
		public void Rewards_ChestAppliesItsRewards_VaultOpensWithoutRefillingItself()
		{
			WithNewPlayer((data, profile) =>
			{
				GameConfig config = GameConfigHandler.Instance.Data;
				ChestTemplate chest = config.ChestDatabase.First(c => c.id == "chest_1");
				int gems = profile.Resources.Get(ResourceType._gemstones);
				var awarded = new System.Collections.Generic.List<ChestAwardingEvent>();
				profile.EventBus.AddListener<ChestAwardingEvent>(awarded.Add);
				Assert.True(profile.Rewards.WouldHaveAnyEffect(chest.Rewards));
				profile.Rewards.AwardChest(chest, "Test", RewardTerminal.Shop);
				Assert.Single(awarded);
				Assert.Equal(gems + 500, profile.Resources.Get(ResourceType._gemstones));
				// chest_1 adds 500 gems and leaves keys at the cap of 5.
				Assert.Equal(5, profile.Resources.Get(ResourceType._keys));
				// A chest holding a chest awards the inner chest too, with its rewards.
				ChestTemplate bundle = config.ChestDatabase.First(c => c.id == "chest_bundle");
				Assert.True(profile.Rewards.WouldHaveAnyEffect(bundle.Rewards));
				profile.Rewards.AwardChest(bundle, "Test", RewardTerminal.Shop);
				// The bundle's own event comes before the event of the chest_1 inside it, and the
				// gems rise by another 500.
				Assert.Equal(new[] { "chest_1", "chest_bundle", "chest_1" }, awarded.Select(e => e.ChestTemplate.id));
				Assert.Equal(gems + 1000, profile.Resources.Get(ResourceType._gemstones));

				profile.Resources.Add(ResourceType._iGC, 60, false, false, RewardTerminal.Shop);
				while (profile.Vault.HasPendingAdditions())
					profile.Vault.ProcessVaultAddition();
				int inVault = profile.Vault.Get(ResourceType._iGC);
				// Adding 60 iGC put 40 into the vault.
				Assert.Equal(40, inVault);
				int igc = profile.Resources.Get(ResourceType._iGC);
				profile.Rewards.AwardChest(config.ChestDatabase.First(c => c.id == "chest_vault"), "Test", RewardTerminal.Shop);
				Assert.Equal(igc + inVault, profile.Resources.Get(ResourceType._iGC));
				Assert.False(profile.Vault.HasPendingAdditions());
				// Opening the vault moves its 40 to the player and queues no refill, and the vault
				// then holds 10.
				Assert.Equal(10, profile.Vault.Get(ResourceType._iGC));
			});
		}

		[Fact]
		public void Requirements_StatAndDateWindowAgainstTheProfile()
		{
			WithNewPlayer((data, profile) =>
			{
				var kills = new StatRequirement {StatCondition = new StatCondition {Stat = StatType.Kills, Scope = StatScopeType.General, Test = EqualityType.MoreOrEqualTo, Amount = 2}};
				DateTime now = profile.Time.GetUtcNow();
				var window = new DateTimeRequirement {StartDate = now.AddDays(-1), EndDate = now.AddDays(1)};
				var past = new DateTimeRequirement {StartDate = now.AddDays(-2), EndDate = now.AddDays(-1)};
				Assert.False(Requirements.IsValid(kills, profile));
				profile.Stats.Add(StatType.Kills, 2);
				// An empty Requirement passes, so the list is valid once kills reach 2 and now
				// falls inside the window.
				Assert.True(Requirements.AreValid(new Requirement[] {kills, window, new Requirement()}, profile));
				// A window that ended a day ago fails the whole list.
				Assert.False(Requirements.AreValid(new Requirement[] {kills, past}, profile));
			});
		}

		[Fact]
		public void ItemUpgrades_LockedAffordAndMaxLevel()
		{
			WithNewPlayer((data, profile) =>
			{
				PlayerUpgrades set = GameConfigHandler.Instance.Data.GlobalConfig.PlayerUpgradeSet;
				PlayerItemUpgrades upgrades = profile.ItemUpgrades;
				Assert.Equal(PlayerItemUpgrades.UpgradeResult.Error_NotUnlocked, upgrades.Upgrade(set, UpgradeType.SCORE, OpTypes.Real));

				profile.Resources.Set(ResourceType._gemstones, 350, RewardTerminal.NullOrReset);
				Assert.Equal(PlayerItemUpgrades.UpgradeResult.Success, upgrades.Upgrade(set, UpgradeType.MAGNET, OpTypes.Real));
				Assert.Equal(PlayerItemUpgrades.UpgradeResult.Success, upgrades.Upgrade(set, UpgradeType.MAGNET, OpTypes.Real));
				// Starting from 350 gems, the two upgrades cost 100 and then 200, which leaves 50.
				Assert.Equal(50, profile.Resources.Get(ResourceType._gemstones));
				Assert.Equal(300, upgrades.GetUpgradeCost(set, UpgradeType.MAGNET).amount);
				Assert.Equal(PlayerItemUpgrades.UpgradeResult.Error_CantAffordUpgrade, upgrades.Upgrade(set, UpgradeType.MAGNET, OpTypes.Real));

				profile.Resources.Add(ResourceType._gemstones, 300, false, false, RewardTerminal.Shop);
				// A Fake upgrade reports Success but leaves the level at 2.
				Assert.Equal(PlayerItemUpgrades.UpgradeResult.Success, upgrades.Upgrade(set, UpgradeType.MAGNET, OpTypes.Fake));
				Assert.Equal(2, upgrades.GetUpgradeLevel(UpgradeType.MAGNET));
				upgrades.Upgrade(set, UpgradeType.MAGNET, OpTypes.Real);
				// Level 3 is the maximum, so a further upgrade is refused.
				Assert.Equal(PlayerItemUpgrades.UpgradeResult.Error_MaxLevelReached, upgrades.Upgrade(set, UpgradeType.MAGNET, OpTypes.Real));
				Assert.Equal(3, upgrades.GetUpgradeMaxLevel(set, UpgradeType.MAGNET));
			});
		}
	}
}
