/*
 * Plays the garage as a new player would. WithNewPlayer boots the game on a fresh data folder and
 * names the player, and OpenGarage opens the garage from the main menu. The tests press buttons by
 * invoking their onClick handlers and then running frames so the menu can react, while Row, Page
 * and Option each find one element by upgrade type, vehicle id or object name. Each test checks
 * the profile after its clicks, waits for the save, restarts the app and checks that the loaded
 * garage kept every change.
 */
using System;
using System.IO;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.Model.Profile;
using com.torvinex.pangolin.ui.Garage;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	public class GarageTests
	{


		/// <summary>Boots the game to the main menu on a fresh data folder and runs the body.</summary>
		static void WithNewPlayer(Action body)
		{
			// The GUID makes the folder unique to this run, so the restart inside the body reloads
			// only this test's save.
			string data = Path.Combine(Path.GetTempPath(), "garage-" + Guid.NewGuid().ToString("N"));
			try
			{
				GameBoot.Launch(data);
				// RunUntil accepts the terms on every frame, so up to 900 frames take the fresh
				// boot through to the name dialog.
				RunUntil(() => UnityEngine.Object.FindObjectOfType<NameChangeDialog>() != null, 900);
				NameChangeDialog nameDialog = UnityEngine.Object.FindObjectOfType<NameChangeDialog>();
				nameDialog.NameInput.text = "Tester";
				nameDialog.ConfirmButton.ButtonObject.onClick.Invoke();
				// The body starts only once the dialog has closed.
				RunUntil(() => UnityEngine.Object.FindObjectOfType<NameChangeDialog>() == null, 60);
				body();
			}
			finally
			{
				// In finally, so a failed assertion still leaves no engine state or folder behind
				// for the next test.
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		static GarageMenu OpenGarage()
		{
			UnityEngine.Object.FindObjectOfType<MainMenu>().GarageButton.ButtonObject.onClick.Invoke();
			// The garage counts as open once a vehicle page exists. Two more frames run before
			// GarageMenu is looked up.
			RunUntil(() => UnityEngine.Object.FindObjectsOfType<VehicleItemContainer>().Length > 0, 10);
			RunFrames(2);
			return UnityEngine.Object.FindObjectOfType<GarageMenu>();
		}

		static UpgradeItem Row(GarageMenu garage, string list, UpgradeType type)
		{
			// Single throws when the list holds no row of that type or more than one, so a wrong
			// lookup fails right here.
			return garage.transform.Find(list).GetComponentsInChildren<UpgradeItem>().Single(r => r.UpgradeOption.upgradeType == type);
		}

		static VehicleItemContainer Page(string vehicleId)
		{
			// Single requires exactly one page with that vehicle id.
			return UnityEngine.Object.FindObjectsOfType<VehicleItemContainer>().Single(p => p.Vehicle.id == vehicleId);
		}

		static void Click(ButtonSymbol button)
		{
			// Three frames follow the click so the menu can react; unlike RunUntil, RunFrames does
			// not accept terms.
			button.ButtonObject.onClick.Invoke();
			RunFrames(3);
		}

		[Fact]
		public void UpgradeWeapon_PromptWhenShort_UnlockSelectAndPaintSecondVehicle_SurviveRestart()
		{
			WithNewPlayer(() =>
			{
				PlayerProfile profile = App.Instance.Profile;
				// 150 gems: enough for the first level but not the second.
				profile.Resources.Set(ResourceType._gemstones, 150, RewardTerminal.GARAGE);
				GarageMenu garage = OpenGarage();
				Assert.Equal("vehicle_1", garage.VehicleSelector.FocusedVehicle.id);

				// The first weapon level costs 100 of the 150 gems; the next costs 200.
				UpgradeItem weapon = Row(garage, "VehicleUpgradeList", UpgradeType.MAIN_WEAPON_1);
				Assert.Equal(UpgradeItem.ButtonTypes.Upgrade, weapon.ButtonType);
				// One upgrade leaves level 1 and 150 - 100 = 50 gems.
				Click(weapon.ButtonSymbol);
				Assert.Equal(1, profile.Garage.CurrentVehicle.GetUpgradeLevel(UpgradeType.MAIN_WEAPON_1));
				Assert.Equal(50, profile.Resources.Get(ResourceType._gemstones));

				// Short by 150: the prompt (behind the startup video offer, closed here) offers the
				// chest of 500 gems for the player's 20 premium; buying it retries the upgrade.
				Click(Row(garage, "VehicleUpgradeList", UpgradeType.MAIN_WEAPON_1).ButtonSymbol);
				// Each frame closes an open video prompt so the insufficient-funds dialog behind
				// it can be reached, within 30 frames.
				RunUntil(() =>
				{
					VideoPromptDialog video = UnityEngine.Object.FindObjectOfType<VideoPromptDialog>();
					if (video != null && !video.IsClosed)
						video.Close();
					return UnityEngine.Object.FindObjectOfType<InsufficentFundsDialog>() != null;
				}, 30);
				// The upgrade the player could not afford has not been applied.
				Assert.Equal(1, profile.Garage.CurrentVehicle.GetUpgradeLevel(UpgradeType.MAIN_WEAPON_1));
				// Only the offered item carries a shop template, so Single finds it.
				ShopItem offered = UnityEngine.Object.FindObjectsOfType<ShopItem>().Single(item => item.ShopItemTemplate != null);
				Assert.Equal("shop_chest_1", offered.ShopItemTemplate.Id);
				Click(offered.transform.Find("BuyButtonWithCost").GetComponent<ButtonSymbol>());
				// The purchase asks for confirmation first.
				RunUntil(() => UnityEngine.Object.FindObjectOfType<ConfirmDialog>() != null, 60);
				Click(UnityEngine.Object.FindObjectOfType<ConfirmDialog>().transform.Find("ConfirmButton").GetComponent<ButtonSymbol>());
				// The retried upgrade goes through once the chest's gems arrive.
				RunUntil(() => profile.Garage.CurrentVehicle.GetUpgradeLevel(UpgradeType.MAIN_WEAPON_1) == 2, 30);
				// 50 left, plus 500 from the chest, less 200 for the second level, gives 350.
				Assert.Equal(50 + 500 - 200, profile.Resources.Get(ResourceType._gemstones));
				// The chest's premium price used up all of the premium currency.
				Assert.Equal(0, profile.Resources.Get(ResourceType._iGC));
				// Its one star allows three levels (levelsPerStar 4, less one): the last is still on offer.
				Assert.True(Row(garage, "VehicleUpgradeList", UpgradeType.MAIN_WEAPON_1).ButtonSymbol.gameObject.activeSelf);

				// The second vehicle wants player level 3 and 5000 gems.
				profile.Resources.Set(ResourceType.USER_LEVEL, 3, RewardTerminal.GARAGE);
				// Exactly 5000 gems, so the unlock leaves none.
				profile.Resources.Set(ResourceType._gemstones, 5000, RewardTerminal.GARAGE);
				// Skin 1 is owned here for the spray-can step below.
				profile.Skins.UnlockSkin(1);
				Click(garage.NextVehicleButton);
				RunUntil(() => garage.VehicleSelector.FocusedVehicle.id == "vehicle_2", 60);
				// The unlock spends all 5000 gems, and an owned vehicle's page has a Profile.
				Click(Page("vehicle_2").UnlockButton);
				Assert.Equal(0, profile.Resources.Get(ResourceType._gemstones));
				Assert.NotNull(Page("vehicle_2").Profile);
				// Each vehicle is selected in turn, so the selection is checked in both
				// directions.
				Click(Page("vehicle_1").SelectButton);
				Assert.Equal("vehicle_1", profile.Garage.CurrentVehicle.Template);
				Click(Page("vehicle_2").SelectButton);
				Assert.Equal("vehicle_2", profile.Garage.CurrentVehicle.Template);
				Assert.True(Page("vehicle_2").SelectedRoot.activeSelf);

				// Vehicle 2 wears skin 2; the player owns skin 1 and picks it.
				Assert.Equal(2u, profile.Garage.GetActiveSkin().id);
				SprayCanItem can = UnityEngine.Object.FindObjectsOfType<SprayCanItem>().Single(c => c.Skin.id == 1);
				Click(can.Button);
				Assert.Equal(1u, profile.Garage.CurrentVehicle.CurrentSkin);

				// Waits up to 10 frames for the profile to be saved, so the restart loads what was
				// changed.
				RunUntil(() => !App.Instance.ProfileUtil.NeedsSaving, 10);
				App.Instance.Restart();
				// The restart boots again and must reach the main menu within 900 frames.
				RunUntil(() => App.Instance != null && UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900);
				IPlayerGarage loaded = App.Instance.Profile.Garage;
				Assert.Equal("vehicle_2", loaded.CurrentVehicle.Template);
				Assert.Equal(1u, loaded.CurrentVehicle.CurrentSkin);
				// The weapon level bought on vehicle 1 is still 2 after vehicle 2 became current.
				Assert.Equal(2, loaded.Vehicles.Single(v => v.Template == "vehicle_1").GetUpgradeLevel(UpgradeType.MAIN_WEAPON_1));
				Assert.Equal(0, App.Instance.Profile.Resources.Get(ResourceType._gemstones));
			});
		}

		static ButtonSymbol Option(GarageMenu garage, string list, string name)
		{
			// Matched by GameObject name within the named list, and Single requires exactly one
			// match.
			return garage.transform.Find(list).GetComponentsInChildren<ButtonSymbol>().Single(b => b.name == name);
		}

		[Fact]
		public void UnlockAndRankUpDrone_RankUpVehicle_ChangeLivery_MoveAndDetachBody_SurviveRestart()
		{
			WithNewPlayer(() =>
			{
				PlayerProfile profile = App.Instance.Profile;
				profile.Resources.Set(ResourceType.USER_LEVEL, 3, RewardTerminal.GARAGE);
				// 6500 gems: 5000 for vehicle 2, unlocked below through the garage API rather than
				// the UI, and 1500 for the drone.
				profile.Resources.Set(ResourceType._gemstones, 5000 + 1500, RewardTerminal.GARAGE);
				VehicleTemplate vehicle2 = GameConfigHandler.Instance.GetVehicleById("vehicle_2");
				Assert.Equal(PlayerGarage.UnlockVehicleResult.Success, profile.Garage.UnlockVehicle(vehicle2));
				profile.Bodies.UnlockBody(GameConfigHandler.Instance.Data.GetVehicleBodyConfigById(1));
				GarageMenu garage = OpenGarage();
				DroneTemplate drone = GameConfigHandler.Instance.Data.GetDroneDatabaseById("drone_1");

				// The drone costs 1500 and comes with one star; it ranks up to its two, no further.
				Click(Option(garage, "DroneList", "drone_1"));
				Assert.NotNull(profile.Garage.GetDrone(drone));
				Assert.Equal(0, profile.Resources.Get(ResourceType._gemstones));
				Assert.Equal(1, profile.Garage.GetStarLevel(drone));
				// A second click on the owned drone ranks it up; a third leaves it at its top
				// star.
				Click(Option(garage, "DroneList", "drone_1"));
				Assert.Equal(2, profile.Garage.GetStarLevel(drone));
				Click(Option(garage, "DroneList", "drone_1"));
				Assert.Equal(2, profile.Garage.GetStarLevel(drone));

				// Vehicle 2's livery slot Null takes its skin 2, which paints that slot.
				Click(Option(garage, "LiveryList", "Null"));
				Assert.Equal(LiverySlot.Null, profile.Garage.CurrentVehicle.CurrentLivery);
				Assert.Equal(2u, profile.Garage.CurrentVehicle.CurrentSkin);

				// Body 1 goes on vehicle 2, moves to vehicle 1 when that is current, then comes off.
				VehicleProfileTO first = profile.Garage.Vehicles.Single(v => v.Template == "vehicle_1");
				VehicleProfileTO second = profile.Garage.Vehicles.Single(v => v.Template == "vehicle_2");
				Click(Option(garage, "BodyList", "body_1"));
				// The click puts the body on the current vehicle, vehicle 2.
				Assert.Equal(1u, second.CurrentBody);
				// With vehicle 1 current, the next click moves the body there and takes it off
				// vehicle 2.
				profile.Garage.SetCurrentVehicle(first);
				Click(Option(garage, "BodyList", "body_1"));
				Assert.Equal(1u, first.CurrentBody);
				Assert.Equal(0u, second.CurrentBody);
				// Clicking the worn body again takes it off.
				Click(Option(garage, "BodyList", "body_1"));
				Assert.Equal(0u, first.CurrentBody);

				// The focused vehicle 2 ranks up while each of its upgrades is below two stars.
				Assert.Equal("vehicle_2", garage.VehicleSelector.FocusedVehicle.id);
				// The rank-up button is shown before the click and hidden after it.
				Assert.True(garage.RankUpButton.gameObject.activeSelf);
				Click(garage.RankUpButton);
				// One click brings every upgrade of vehicle 2 to two stars.
				Assert.All(second.Upgrades, u => Assert.Equal(2, u.stars));
				Assert.False(garage.RankUpButton.gameObject.activeSelf);

				// Saved before the restart, as in the first test.
				RunUntil(() => !App.Instance.ProfileUtil.NeedsSaving, 10);
				App.Instance.Restart();
				RunUntil(() => App.Instance != null && UnityEngine.Object.FindObjectOfType<MainMenu>() != null, 900);
				IPlayerGarage loaded = App.Instance.Profile.Garage;
				// The star level, the livery and the upgrade stars all come back from the save.
				Assert.Equal(2, loaded.GetStarLevel(drone));
				VehicleProfileTO loadedSecond = loaded.Vehicles.Single(v => v.Template == "vehicle_2");
				Assert.Equal(LiverySlot.Null, loadedSecond.CurrentLivery);
				Assert.All(loadedSecond.Upgrades, u => Assert.Equal(2, u.stars));
			});
		}
	}
}
