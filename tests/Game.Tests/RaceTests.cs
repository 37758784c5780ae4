/*
 * Plays whole races on the game booted from its shipped config, through RaceRig, which ticks the
 * session's controllers in GameRunner's order. Each test boots into its own temporary data folder,
 * seeded by RaceRig.Boot so the spawns repeat. Each test then drives the player by placing the
 * finger over an enemy's or pickup's lane, and asserts on the stats, resources, rivals and
 * continues that reach the session and the profile. The finally blocks reset the engine loop and
 * delete the folder even when an assert fails, so the next test boots from nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Races run on the shipped config, ticked as GameRunner ticks the session, without views.
	/// </summary>
	public class RaceTests
	{
		/// <summary>
		/// Taken from the rig so the rival tracker ticks with the same step as everything else in a
		/// frame.
		/// </summary>
		const float Dt = RaceRig.Dt;

		/// <summary>
		/// xUnit builds a new RaceTests for each test, so each test gets its own rig; a test that
		/// runs two races still gets empty lists, because CreateRace clears them.
		/// </summary>
		readonly RaceRig rig = new RaceRig();

		GameSessionModel CreateRace(PlayerProfile player, int maxContinues)
		{
			// The league-style defaults: the score goes to HighScore, the race counts in
			// RACES_COMPLETED, and only the continue cap varies.
			return CreateRace(player, new RaceSettings { ScoreStat = StatType.HighScore, GamesPlayedStat = StatType.RACES_COMPLETED, MaxContinues = maxContinues });
		}

		GameSessionModel CreateRace(PlayerProfile player, RaceSettings settings)
		{
			return rig.CreateRace(player, settings);
		}

		void Tick(GameSessionModel session, float fingerX)
		{
			rig.Tick(session, fingerX);
			// RivalTracking is not in the rig's tickables, so it is ticked here after the frame;
			// it stays null unless TrackRivals was called for this session.
			if (session.RivalTracking != null)
			{
				session.RivalTracking.Tick(Dt);
			}
		}

		/// <summary>
		/// Rivals from the league room, filled offline as AppRace fills it and tracked as
		/// GameRunner tracks them.
		/// </summary>
		static RivalTracker TrackRivals(GameSessionModel session)
		{
			// The room's refresh is started before the tracker is built, and the tracker is handed
			// the room in Init.
			App.Instance.Network.LeagueRoom.StartRefresh();
			session.RivalTracking = new RivalTracker();
			session.RivalTracking.Init(session, App.Instance.Network.LeagueRoom);
			// Stored on the session so the Tick wrapper above ticks it each frame.
			return session.RivalTracking;
		}

		/// <summary>
		/// Ticks with the finger on the first enemy (or else the first pickup) until the condition
		/// holds or the player dies.
		/// </summary>
		void PlayUntil(GameSessionModel session, Func<bool> done)
		{
			// Capped at 30 * 60 frames, a minute of play at Dt; the condition is checked before
			// each frame, so a condition that already holds ticks nothing, and a dead player ends
			// the loop too.
			for (int frames = 0; frames < 30 * 60 && !done() && session.PlayerVehicle.Health.IsAlive; frames++)
			{
				var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
				var pickup = session.Pickups.Count > 0 ? session.Pickups[0] : null;
				// An enemy wins over a pickup; the pickup is only followed when no enemy is on the
				// road, and with neither the finger goes to the centre.
				var target = enemy == null && pickup != null ? pickup.Runner : enemy != null ? enemy.Runner : null;
				// Maps a runner's lane position to a screen fraction: position 0 gives 0.5, the
				// centre; position 467.5 gives 1.0, the right edge; -467.5 gives 0.0.
				Tick(session, target != null ? target.Position / 935f + 0.5f : 0.5f);
			}
		}

		[Fact]
		public void RaceRunsFromSpawnToAPaidContinue()
		{
			string data = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
			try
			{
				var player = RaceRig.Boot(data);
				// One continue is allowed, which the test spends after the player dies.
				var session = CreateRace(player, 1);
				Assert.NotNull(session.PlayerVehicle);
				Assert.Equal(Teams.Friendly, session.PlayerVehicle.Team);
				Assert.Equal(100 + 100, session.PlayerVehicle.Health.MaxHealth);
				// Enemy health given in Power counts volleys of all the player's weapons.
				float volley = 0f;
				for (int i = 0; i < session.PlayerVehicle.Weapons.Hardpoints.Length; i++)
				{
					var weapon = session.PlayerVehicle.Weapons.GetWeapon(i, session.PlayerVehicle.GetWeaponLevel(i));
					// Sums damage times shots for each hardpoint at the player's level for that
					// weapon, giving one volley of all the weapons.
					volley += weapon.damage * weapon.numShots;
				}
				// Power 3 means three such volleys, scaled by the session's enemy multiplier.
				Assert.Equal(3f * volley * session.EnemyPowerMultiplier, session.GetScaledHealth(3f, HealthType.Power));
				var firstZone = session.ActiveZoneTemplate;
				ZoneTemplate changedTo = null;
				// Records the zone the world builder reports, so the zone switch below can be
				// checked.
				session.WorldBuilderStrategy.OnZoneChanged.AddListener((zone, type) => changedTo = zone);

				session.SetState(GameSessionModel.GameState.Playing);
				int premium = player.Resources.Get(ResourceType._iGC);
				long kills = player.Stats.Get(StatType.Kills);
				bool enemyFired = false;
				// The OR keeps the flag set once any enemy projectile has been created.
				session.OnProjectileCreated.AddListener(p => enemyFired |= p.Team == Teams.Enemy);

				// Follow the enemies' lane with the finger until one has fired, one has been shot down
				// and a pickup collected.
				int frames = 0;
				// Keeps playing until a kill is counted, the session holds some resource and an
				// enemy has fired, or until a minute has passed or the player has died.
				for (; frames < 30 * 60 && (player.Stats.Get(StatType.Kills) == kills || session.SessionResources.ResourcesByType.Count == 0 || !enemyFired); frames++)
				{
					var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
					float x = enemy != null ? (enemy.Runner.Position / 935f + 0.5f) : 0.5f;
					var pickup = session.Pickups.Count > 0 ? session.Pickups[0] : null;
					if (enemy == null && pickup != null)
					{
						// The pickup only takes the finger when there is no enemy to follow.
						x = pickup.Runner.Position / 935f + 0.5f;
					}
					Tick(session, x);
					if (!session.PlayerVehicle.Health.IsAlive)
					{
						break;
					}
				}
				Assert.True(player.Stats.Get(StatType.Kills) > kills, "no enemy killed");
				Assert.True(enemyFired, "no enemy shot");
				Assert.True(session.ScoreTracking.KillScore > 0);
				Assert.True(session.DistanceTravelled > 0);
				Assert.NotEmpty(session.SessionResources.ResourcesByType);

				// Bumping the traveller count and ticking once makes the world builder change zone
				// within that frame.
				session.NextZoneTraveller += 1;
				Tick(session, 0.5f);
				Assert.NotNull(changedTo);
				Assert.NotSame(firstZone, changedTo);
				Assert.Same(changedTo, session.ActiveZoneTemplate);

				// Sit in front of enemies until the player dies.
				for (int i = 0; i < 30 * 120 && session.PlayerVehicle.Health.IsAlive; i++)
				{
					var enemy = session.Vehicles.Find(v => v.Team == Teams.Enemy);
					Tick(session, enemy != null ? enemy.Runner.Position / 935f + 0.5f : 0.5f);
				}
				Assert.False(session.PlayerVehicle.Health.IsAlive);

				// Five premium are added so the continue can be paid; the balance is read again
				// after the grant.
				player.Resources.Add(ResourceType._iGC, 5, false, false, RewardTerminal.RaceEnd);
				premium = player.Resources.Get(ResourceType._iGC);
				Assert.Equal(GameSessionModel.ContinueRaceResult.Success, session.ContinueRace());
				// The continue costs exactly 5 of the premium currency.
				Assert.Equal(premium - 5, player.Resources.Get(ResourceType._iGC));
				Assert.True(session.PlayerVehicle.Health.IsAlive);
				Assert.Equal(GameSessionModel.GameState.Playing, session.State);
				// With MaxContinues at 1 and one continue used, none are left.
				Assert.False(session.PermittedMoreContinues());
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void RefusedContinuesEndRacesAndTheSecondRaceResultsReachTheProfile()
		{
			string data = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
			try
			{
				var player = RaceRig.Boot(data);

				// A first race allows no continue: it is refused even when the player can pay.
				var first = CreateRace(player, 0);
				first.SetState(GameSessionModel.GameState.Playing);
				long kills = player.Stats.Get(StatType.Kills);
				PlayUntil(first, () => player.Stats.Get(StatType.Kills) > kills);
				Assert.True(player.Stats.Get(StatType.Kills) > kills, "no enemy killed in the first race");
				// Kills the player directly, and the tick lets the session process the death
				// before a continue is asked for.
				first.PlayerVehicle.Health.Kill(new DamageSource(), true);
				Tick(first, 0.5f);
				player.Resources.Add(ResourceType._iGC, 5, false, false, RewardTerminal.RaceEnd);
				int premium = player.Resources.Get(ResourceType._iGC);
				Assert.Equal(GameSessionModel.ContinueRaceResult.Error_AtLimitOfContinues, first.ContinueRace());
				// The refused continue takes nothing from the balance.
				Assert.Equal(premium, player.Resources.Get(ResourceType._iGC));
				// Ends the first race before the second is created; CreateRace then clears the
				// rig's lists of the first race's controllers.
				first.SetState(GameSessionModel.GameState.Finished);

				// The second race counts its own kills, and its score and coins reach the profile.
				var session = CreateRace(player, new RaceSettings { ScoreStat = StatType.CURRENT_WEEK_LEAGUE_SCORE, GamesPlayedStat = StatType.RACES_COMPLETED, MaxContinues = 1 });
				var rivals = TrackRivals(session);
				// A new race's THIS_RACE scope starts from zero kills even though the total
				// carries the first race's kills.
				Assert.Equal(0, player.Stats.Get(StatType.Kills, StatScopeType.THIS_RACE));
				kills = player.Stats.Get(StatType.Kills);
				long score = player.Stats.Get(StatType.CURRENT_WEEK_LEAGUE_SCORE);
				int coins = player.Resources.Get(ResourceType._gemstones);
				int xp = player.Resources.Get(ResourceType.XP);
				// The level is taken before the race, because the XP earned can raise it; the XP
				// check below uses this value.
				int level = player.Resources.Level;
				// The rival at the start is the one expected to be beaten.
				var rival = rivals.CurrentRival;
				session.SetState(GameSessionModel.GameState.Playing);
				// Plays until a kill, at least one coin and a beaten rival all hold.
				PlayUntil(session, () => player.Stats.Get(StatType.Kills) > kills && session.SessionResources.Get(ResourceType._gemstones) > 0 && session.RivalsBeaten.Count > 0);
				long raceKills = player.Stats.Get(StatType.Kills) - kills;
				Assert.True(raceKills > 0, "no enemy killed in the second race");
				Assert.Equal(raceKills, player.Stats.Get(StatType.Kills, StatScopeType.THIS_RACE));
				// The active mission "mission_1" follows the profile's total kill count.
				Assert.Equal(player.Stats.Get(StatType.Kills), player.Missions.GetActiveMission("mission_1").Entry.Current);
				Assert.True(session.SessionResources.Get(ResourceType._gemstones) > 0, "no coin collected");
				// Coins reach the profile while the race is still running, before it is finished.
				Assert.Equal(coins + session.SessionResources.Get(ResourceType._gemstones), player.Resources.Get(ResourceType._gemstones));

				// With no rival left the player's own row stands in: it is never passed, and its score
				// follows the total.
				Assert.Empty(rivals.Rivals);
				int changes = 0;
				rivals.RivalChanged.AddListener(t => changes++);
				long passedAt = rivals.PlayerScore;
				// Plays until the player's score is 100 past where it stood, to show that no rival
				// change fires meanwhile.
				PlayUntil(session, () => rivals.PlayerScore > passedAt + 100);
				Assert.Equal(0, changes);
				Assert.Same(rivals.PlayerLeagueEntry, rivals.CurrentRival);
				Assert.Same(rival, rivals.LastRival);
				Assert.Equal(rivals.PlayerScore, rivals.RivalScore);

				// Dying without the premium currency a continue costs: the continue is refused and
				// the race ends with its score in the profile.
				session.PlayerVehicle.Health.Kill(new DamageSource(), true);
				Tick(session, 0.5f);
				// Spends every premium unit, so the continue that is still permitted cannot be
				// paid.
				player.Resources.Spend(ResourceType._iGC, player.Resources.Get(ResourceType._iGC), RewardTerminal.RaceContinue);
				Assert.True(session.PermittedMoreContinues());
				Assert.Equal(GameSessionModel.ContinueRaceResult.Error_CantAfford, session.ContinueRace());
				Assert.False(session.PlayerVehicle.Health.IsAlive);
				Assert.Equal(0, session.ContinueCount);
				session.SetState(GameSessionModel.GameState.Finished);
				Assert.True(session.TotalScore > 0);
				// Finishing writes exactly the race's total score into the weekly league stat.
				Assert.Equal(session.TotalScore, player.Stats.Get(StatType.CURRENT_WEEK_LEAGUE_SCORE) - score);

				// The rival passed, and not the player's own row that stands in once none are left,
				// gave the XP its level gives, to the race's takings and the profile.
				var beaten = Assert.Single(session.RivalsBeaten);
				Assert.Same(rival, beaten.EntryModel);
				// The XP comes from the per-rival constant, the player's level before the race and
				// the rival's level.
				Assert.Equal(GameSessionModel.GetFinalXP(GameConfigHandler.Instance.BalanceConstants.XPPerRival, level, rival.Level), beaten.XP);
				Assert.True(beaten.XP > 0);
				// The rival's XP is the only XP in the race's takings.
				Assert.Equal(beaten.XP, session.SessionResources.Get(ResourceType.XP));
				Assert.Equal(xp + beaten.XP, player.Resources.Get(ResourceType.XP));
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void SelectedBoostsAreUsedUpAndDoubleCoinsAndXPThroughAContinue()
		{
			string data = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
			try
			{
				var player = RaceRig.Boot(data);
				var templates = GameConfigHandler.Instance.Data.RaceBoostTemplates;
				var coinBoost = Array.Find(templates, t => t.id == "raceboost_coin");
				var xpBoost = Array.Find(templates, t => t.id == "raceboost_xp");
				player.Resources.Add(ResourceType.RACE_COIN_BOOST, 1, false, false, RewardTerminal.Shop);
				player.Resources.Add(ResourceType.XP_2X_CAPACITY, 1, false, false, RewardTerminal.Shop);
				// The XP boost count is read before the boosts are toggled, the coin boost count
				// after; the asserts below expect both to drop by one only once the boosts are
				// applied.
				int xpBoosts = player.Resources.Get(ResourceType.XP_2X_CAPACITY);
				player.RaceBoosts.ToggleBoost(coinBoost);
				player.RaceBoosts.ToggleBoost(xpBoost);
				int coinBoosts = player.Resources.Get(ResourceType.RACE_COIN_BOOST);

				// UseBoosts lets the selected boosts act on this race.
				var session = CreateRace(player, new RaceSettings { ScoreStat = StatType.CURRENT_WEEK_LEAGUE_SCORE, GamesPlayedStat = StatType.RACES_COMPLETED, MaxContinues = 1, UseBoosts = true });
				TrackRivals(session);
				session.SetState(GameSessionModel.GameState.Playing);
				// Called once the race is playing; it spends one of each selected boost.
				player.RaceBoosts.ApplySelectedBoosts(session);
				Assert.Equal(coinBoosts - 1, player.Resources.Get(ResourceType.RACE_COIN_BOOST));
				Assert.Equal(xpBoosts - 1, player.Resources.Get(ResourceType.XP_2X_CAPACITY));
				// The race's end reports the XP doubler chosen.
				var log = new List<string>();
				// The delegate is kept in a variable so the same one can be unsubscribed.
				Action<string> record = log.Add;
				Logger.LinePrinted += record;
				// Reported mid-race only to read the attributes it logs.
				PangolinAnalytics.TrackRaceEnd(session);
				Logger.LinePrinted -= record;
				Assert.Contains(log, l => l.Contains("race.end") && l.Contains("\"attributes:boost_xpdoubler\":\"True\""));

				PlayUntil(session, () => session.SessionResources.Get(ResourceType._gemstones) > 0);
				var coin = Array.Find(GameConfigHandler.Instance.Data.PickupDatabase, p => p.id == "pickup_coin");
				// The coin boost doubles the first level's coin amount; an amount of 5 would give
				// 10.
				Assert.Equal(2 * coin.pickupLevels[0].resource.amount, session.SessionResources.Get(ResourceType._gemstones));
				PlayUntil(session, () => session.RivalsBeaten.Count > 0);
				// The XP boost doubles the rival's XP; the extra shows in the session's XP row.
				var beaten = Assert.Single(session.RivalsBeaten);
				Assert.Equal(beaten.XP, session.XPRival.XP);
				// The session's XP row holds the rival's XP twice: the rival's own share plus the
				// same again from the boost.
				Assert.Equal(2 * beaten.XP, session.SessionResources.Get(ResourceType.XP));

				// The vehicle a continue spawns gets the boost again without using another.
				session.PlayerVehicle.Health.Kill(new DamageSource(), true);
				Tick(session, 0.5f);
				player.Resources.Add(ResourceType._iGC, 5, false, false, RewardTerminal.RaceEnd);
				Assert.Equal(GameSessionModel.ContinueRaceResult.Success, session.ContinueRace());
				// The continue's new vehicle starts without the boost, at a cash modifier of 1.
				Assert.Equal(1f, session.PlayerVehicle.Buffs.CashModifier);
				player.RaceBoosts.ApplySelectedBoostsForContinue(session);
				Assert.Equal(2f, session.PlayerVehicle.Buffs.CashModifier);
				// Reapplying for the continue spends no further coin boost.
				Assert.Equal(coinBoosts - 1, player.Resources.Get(ResourceType.RACE_COIN_BOOST));
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void HolidayRace_LaysHolidayFuelOnItsRoad_ALeagueRaceDoesNot()
		{
			string data = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
			try
			{
				var player = RaceRig.Boot(data);
				HolidayConfig holiday = GameConfigHandler.Instance.Data.holidays[0];
				// The first holiday in the config, scoring into TotalPserScore, with a continue
				// cap of -1.
				var session = CreateRace(player, new RaceSettings { ScoreStat = StatType.TotalPserScore, GamesPlayedStat = StatType.RACES_COMPLETED, HolidayConfig = holiday, MaxContinues = -1 });
				session.SetState(GameSessionModel.GameState.Playing);
				// Up to two minutes, stopping as soon as the profile holds any holiday fuel or the
				// player dies.
				for (int frames = 0; frames < 30 * 120 && player.Resources.Get(ResourceType._holidayFuelPickup) == 0 && session.PlayerVehicle.Health.IsAlive; frames++)
				{
					// Steers at the holiday fuel pickup when one is on the road.
					var fuel = session.Pickups.Find(p => p.Definition.id == "pickup_holiday_fuel");
					Tick(session, fuel != null ? fuel.Runner.Position / 935f + 0.5f : 0.5f);
				}
				// Exactly one fuel is collected, and it shows in both the profile and the race's
				// takings.
				Assert.Equal(1, player.Resources.Get(ResourceType._holidayFuelPickup));
				Assert.Equal(1, session.SessionResources.Get(ResourceType._holidayFuelPickup));

				// A league race lays the other pickups only.
				var laid = new List<string>();
				// A league race with no continues allowed.
				session = CreateRace(player, 0);
				// Records the definition id of each pickup this race lays.
				session.OnPickupCreated.AddListener(p => laid.Add(p.Definition.id));
				session.SetState(GameSessionModel.GameState.Playing);
				// Stops at ten pickups laid, or after two minutes, or on death.
				for (int frames = 0; frames < 30 * 120 && laid.Count < 10 && session.PlayerVehicle.Health.IsAlive; frames++)
				{
					Tick(session, 0.5f);
				}
				Assert.Equal(10, laid.Count);
				Assert.DoesNotContain("pickup_holiday_fuel", laid);
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void RoomWithoutEntriesQueuesItsBossLastOnly()
		{
			string data = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
			try
			{
				var player = RaceRig.Boot(data);
				var session = CreateRace(player, 0);
				// Room number 3 from the config, which lists its positions.
				var room = GameConfigHandler.Instance.GetLeagueRoom(3);

				// A room with its positions listed has no boss among the rivals.
				session.LeagueRoom = room;
				var rivals = TrackRivals(session);
				Assert.DoesNotContain(rivals.Rivals, r => r.Clide == "BOSS");
				Assert.NotEqual("BOSS", rivals.CurrentRival.Clide);

				// A room with an empty Entries array queues its boss after the rivals, built from
				// the room's boss fields.
				session.LeagueRoom = new LeagueRoomTemplate { Tier = room.Tier, Entries = new LeagueRoomEntryTemplate[0], BossVehicle = room.BossVehicle, BossScoreToBeat = room.BossScoreToBeat, BossName = room.BossName, BossPortrait = room.BossPortrait };
				rivals = TrackRivals(session);
				// The queue is copied before anything can take entries from it.
				var queued = new List<LeagueRoomEntryModel>(rivals.Rivals);
				Assert.NotEqual("BOSS", rivals.CurrentRival.Clide);
				// The boss is the last entry queued.
				var boss = queued[queued.Count - 1];
				Assert.Equal("BOSS", boss.Clide);
				Assert.Single(queued, r => r.Clide == "BOSS");
				Assert.Equal(room.BossScoreToBeat, boss.Score);
				// The boss name is passed through the translator before it is shown.
				Assert.Equal(Lang.Tran(room.BossName), boss.Name);
				Assert.Equal(room.BossPortrait, boss.PortraitSprite);
				// The car level shown for the boss is the boss vehicle's level, cast to uint.
				Assert.Equal((uint)room.BossVehicle.level, boss.PlayerInfo.CarLevel);
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void RivalXPTakesTheDefaultOrTheLastThresholdMetBeforeTheFirstUnmet()
		{
			string data = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
			// Declared outside the try so the finally can put the shipped table back, and left
			// null when boot fails.
			BalanceConstants balance = null;
			XPBalanceEntry[] shipped = null;
			try
			{
				RaceRig.Boot(data);
				balance = GameConfigHandler.Instance.BalanceConstants;
				shipped = balance.XPBalanceTable;
				// Entry 0 is the default whatever its threshold; a rival 1 level up stops at the
				// unmet threshold 2 and does not reach the entry after it (threshold 1).
				balance.XPBalanceTable = new[]
				{
					new XPBalanceEntry { levelDifferential = 9, xpModifier = 0.5f },
					new XPBalanceEntry { levelDifferential = 0, xpModifier = 1f },
					new XPBalanceEntry { levelDifferential = 2, xpModifier = 2f },
					new XPBalanceEntry { levelDifferential = 1, xpModifier = 3f },
				};
				// A rival one level below meets no threshold, even 0, so entry 0's default of 0.5
				// applies: 100 × 0.5 = 50.
				Assert.Equal(50, GameSessionModel.GetFinalXP(100, 5, 4));
				// One level above meets threshold 0 but not 2, so the walk stops at 1.0: 100 × 1 =
				// 100.
				Assert.Equal(100, GameSessionModel.GetFinalXP(100, 5, 6));
				// Two levels above meets 0, 2 and then 1 in turn, so it ends on 3.0: 100 × 3 =
				// 300.
				Assert.Equal(300, GameSessionModel.GetFinalXP(100, 5, 7));
			}
			finally
			{
				// The table is only restored when boot got far enough to read it.
				if (balance != null)
				{
					balance.XPBalanceTable = shipped;
				}
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}
	}
}
