/*
 * Subscribes to event-bus events in Init and turns each into a coroutine, queued on the app's
 * SequenceRunner, that shows a dialog for unlocks, level-ups, video ads, chest and server rewards,
 * league promotions and vault changes, then holds the runner until that dialog closes. Init must
 * run before any event arrives, because every handler reads the app, rootUI, sequenceRunner and
 * profileUtil fields that it sets. Most handlers drop an event while AreNotificationsSuppressed is
 * true. Level-ups are the exception: they are kept in LevelUpDialog's static queue and replayed
 * when the game state becomes Terminated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui;
using com.torvinex.unityui;
using SpaceApe.Linq;
using UI.Vault;
using UnityEngine;
using UnityEngine.UI;

// Handles displaying rewards & unlocks in a legible way:
//  unlock a new thing, view reward for leveling, filling treasure box.
public class RewardHandler
{
	/// <summary>
	/// When set, this flag alone suppresses notifications, whatever the predicates in
	/// NotificationSuppressants return.
	/// </summary>
	private bool _suppressNotifications = false;
	
	SequenceRunner sequenceRunner;
	App app;
	PlayerProfileUtil profileUtil;
	RootUI rootUI;
	
	/// <summary>
	/// Other code can add predicates here. They are evaluated on every suppression check, and any
	/// one returning true suppresses notifications.
	/// </summary>
	public readonly List<Func<bool>> NotificationSuppressants = new List<Func<bool>>();
	
	public RewardHandler()
	{
	}

	public void SetSuppressNotifications(bool value)
	{
		_suppressNotifications = value;
	}
	
	/// <summary>
	/// Checks the flag first, then runs the predicates in list order and stops at the first true
	/// one. With the flag false and an empty list the result is false. Predicates run again on
	/// every call, including calls made only for logging.
	/// </summary>
	internal bool AreNotificationsSuppressed()
	{
		if (_suppressNotifications)
		{
			return _suppressNotifications;
		}

		foreach (Func<bool> notificationSuppressant in NotificationSuppressants)
		{
			if (notificationSuppressant())
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Caches the app's services before registering listeners, so no handler can run with those
	/// fields still null.
	/// </summary>
	public void Init(App app)
	{
		this.app = app;
		this.sequenceRunner = app.SequenceRunner;
		this.rootUI = app.RootUI;
		this.profileUtil = this.app.ProfileUtil;
		
		EventBus bus = app.Bus;
		bus.AddListener<VehicleAvailableEvent>(OnVehicleAvailable);
		bus.AddListener<BodyUnlockedEvent>(OnBodyUnlocked);
		bus.AddListener<DroneUnlockedEvent>(OnDroneUnlocked);
		bus.AddListener<DroneRankedUpEvent>(OnDroneRankedUp);
		bus.AddListener<LeaguePromotionEvent>(OnLeaguePromotion);
		bus.AddListener<AdEventEvent>(OnAdEvent);
		bus.AddListener<ChestAwardingEvent>(OnChestAwarding);
		bus.AddListener<ServerRewardClaimCompleteEvent>(OnServerRewardsClaimed);
		bus.AddListener<LevelUpEvent>(OnLevelUp);
		bus.AddListener<VaultUnlockEvent>(OnVaultUnlocked);
		bus.AddListener<VaultChange>(OnVaultChange);
		bus.AddListener<VaultFilledReprompt>(OnVaultReprompt);
		bus.AddListener<GameStateChange>(OnRaceEnded);
		bus.AddListener<HolidayRewardsClaimed>(OnHolidayRewardsClaimed);
	}
	
	private void OnLevelUp(LevelUpEvent e)
	{
		Logger.InfoCh("UI", "OnLevelUp event, enqueuing OnLevelUp sequence SuppressNotifications=", AreNotificationsSuppressed());

		// The level event is queued before the sequence is appended, so the queue always holds the
		// event by the time the sequence can run. A muted one stays queued until the race is over.
		LevelUpDialog.LevelEventQueue.Enqueue(new LevelUpDialog.LevelEvent() { FromLevel = e.OldLevel, ToLevel = e.NewLevel });
		if (AreNotificationsSuppressed())
		{
			return;
		}

		// The sequence decides from the static queue whether to show anything; the two levels are
		// passed along with it.
		this.sequenceRunner.QueueAppend<int, int>(OnLevelUp_Sequence, e.OldLevel, e.NewLevel);
	}

	/// <summary>
	/// Opens one LevelUpAlert only when at least one level event is still queued, then keeps the
	/// runner busy until that dialog closes.
	/// </summary>
	private IEnumerator OnLevelUp_Sequence(int oldLevel, int newLevel)
	{
		Logger.InfoCh("UI", "OnLevelUp_Sequence has", LevelUpDialog.LevelEventQueue.Count, "levels on the queue");

		if (LevelUpDialog.LevelEventQueue.Count > 0)
		{
			LevelUpDialog dialog = this.rootUI.AddDialogPrefab<LevelUpDialog>(Resources.Load<LevelUpDialog>("UIPrefabs/LevelUpAlert"));

			while (dialog.IsAliveAndOpen())
			{
				yield return null;
			}

			Logger.InfoCh("UI", "OnLevelUp_Sequence finished, dialog closed");
		}
	}

	private void OnAdEvent(AdEventEvent e)
	{
		if (AreNotificationsSuppressed())
		{
			return;
		}

		// One-shot and looping videos are always queued; interstitials only when no game is
		// active. Any other event type is just logged.
		if (e.VideoEntry.Event == VideoEventType.VideoOneShot || e.VideoEntry.Event == VideoEventType.VideoLoop
			|| (e.VideoEntry.Event == VideoEventType.Interstitial && !app.IsGameActive))
		{
			Logger.LogCh("VideoAds", "RewardHandler.OnAdEvent queueing event id", e.VideoEvent.id, "for event", e.VideoEntry.Event);
			// The sequence is chosen by the template's IsInterstitial flag, not by the entry's
			// event type.
			if (e.VideoEvent.IsInterstitial)
			{
				this.sequenceRunner.QueueAppend<VideoEntryTO, VideoEventTemplate>(OnInterstitialEvent_Sequence, e.VideoEntry, e.VideoEvent);
			}
			else
			{
				this.sequenceRunner.QueueAppend<VideoEntryTO, VideoEventTemplate>(OnVideoEvent_Sequence, e.VideoEntry, e.VideoEvent);
			}
		}
		else
		{
			Logger.InfoCh("VideoAds", "RewardHandler.OnAdEvent not queueing video event", e.VideoEntry.Event);
		}
	}

	private IEnumerator OnInterstitialEvent_Sequence(VideoEntryTO entry, VideoEventTemplate template)
	{
		UIAnimSequence sponsorAnim;
		// The ad start is tracked whether or not the interstitial plays. A non-positive duration
		// is reported as 0, a positive one is truncated (15.7 becomes 15), and the reward id is
		// null when there is no reward.
		bool playing = app.Profile.Videos.WatchInterstitial(out sponsorAnim);
		PangolinAnalytics.TrackAdStart(AdsType.Interstitial, template.EventDuration > 0 ? (int)template.EventDuration : 0, template.Reward != null ? template.Reward.id : null);

		// If the ad did not start, the sequence ends at once, so the next queued item is not held
		// up.
		if (playing)
		{
			// Keeps the queue blocked while the interstitial ad plays and then while its sponsor
			// animation plays.
			while (sponsorAnim.IsPlaying() || app.Ads.IsPlayingAd(AdsType.Interstitial))
				yield return null;
		}

		yield break;
	}

	private IEnumerator OnVideoEvent_Sequence(VideoEntryTO entry, VideoEventTemplate template)
	{
		RootUI rootUi = this.rootUI;

		// The prompt is initialised with the root UI before Show receives the entry and its
		// template.
		VideoPromptDialog videoAdDialog = rootUi.AddDialogPrefab<VideoPromptDialog>(Resources.Load<VideoPromptDialog>("UIPrefabs/VideoAdPrompt"));
		videoAdDialog.Init(rootUi);
		videoAdDialog.Show(entry, template);

		while (videoAdDialog.IsAliveAndOpen())
		{
			yield return null;
		}

		yield break;
	}

	private void OnBodyUnlocked(BodyUnlockedEvent unlock)
	{
		if (AreNotificationsSuppressed())
		{
			return;
		}

		this.sequenceRunner.QueueAppend<BodyUnlockedEvent>(OnBodyUnlocked_Sequence, unlock);
	}
	
	private IEnumerator OnBodyUnlocked_Sequence(BodyUnlockedEvent unlock)
	{
		VehicleBodyConfig bodyConfig = unlock.bodyConfig;
		
		VehicleBodyConfig[] pVehBodies = GameConfigHandler.Instance.Data.VehicleBodyConfigs;
		
		// Only bodies listed in the config's VehicleBodyConfigs get a dialog; for any other body
		// the sequence ends without showing anything.
		if (pVehBodies.Contains(bodyConfig))
		{
			BodyUnlockedDialog dialog = rootUI.AddDialogPrefab<BodyUnlockedDialog>(Resources.Load<BodyUnlockedDialog>("UIPrefabs/UnlockBodyAlert"));
			dialog.Set(bodyConfig);
			
			while (dialog.IsAliveAndOpen())
				yield return null;
		}
		
		yield break;
	}
	
	private void OnVehicleAvailable(VehicleAvailableEvent e)
	{
		if (AreNotificationsSuppressed())
		{
			return;
		}

		this.sequenceRunner.QueueAppend(OnVehicleAvailable_Sequence, e.VehicleTemplate);
	}

	private IEnumerator OnVehicleAvailable_Sequence(VehicleTemplate vehicle)
	{
		VehicleTemplate[] pVehs = GameConfigHandler.Instance.Data.PlayerVehicleDatabase;
		
		// Player vehicles get VehicleAlert. Otherwise a transformation vehicle gets
		// TransformAlert, but only when the Transformations feature flag is on; anything else
		// shows nothing.
		if (pVehs.Contains(vehicle))
		{
			VehicleUnlockedDialog dialog = this.rootUI.AddDialogPrefab<VehicleUnlockedDialog>(Resources.Load<VehicleUnlockedDialog>("UIPrefabs/VehicleAlert"));
			dialog.Set(vehicle);
			
			while (dialog.IsAliveAndOpen())
				yield return null;
		}
		else
		{
			VehicleTemplate[] tVehs = GameConfigHandler.Instance.Data.TransformationVehicleDatabase;		
			
			if (FeatureFlags.Transformations && tVehs.Contains(vehicle))
			{
				TransformUnlockedDialog dialog = this.rootUI.AddDialogPrefab<TransformUnlockedDialog>(Resources.Load<TransformUnlockedDialog>("UIPrefabs/TransformAlert"));
				dialog.Set(vehicle);
				
				while (dialog.IsAliveAndOpen())
					yield return null;
			}
		}
		
		yield break;
	}

	private void OnDroneUnlocked(DroneUnlockedEvent e)
	{
		if (AreNotificationsSuppressed())
		{
			return;
		}

		this.sequenceRunner.QueueAppend<DroneTemplate>(OnDroneUnlocked_Sequence, e.DroneTemplate);
	}

	private IEnumerator OnDroneUnlocked_Sequence(DroneTemplate drone)
	{
		// Unlocks and rank-ups share the DroneAlert prefab and differ only in the UnlockTypes
		// value, plus stars for a rank-up.
		DroneUnlockedDialog dialog = this.rootUI.AddDialogPrefab<DroneUnlockedDialog>(Resources.Load<DroneUnlockedDialog>("UIPrefabs/DroneAlert"));
		dialog.Set(drone, DroneUnlockedDialog.UnlockTypes.Unlocked);

		while (dialog.IsAliveAndOpen())
			yield return null;

		yield break;
	}
	
	private void OnDroneRankedUp(DroneRankedUpEvent e)
	{
		if (AreNotificationsSuppressed())
		{
			return;
		}

		this.sequenceRunner.QueueAppend<DroneTemplate, int>(OnDroneRankedUp_Sequence, e.DroneTemplate, e.stars);
	}

	private IEnumerator OnDroneRankedUp_Sequence(DroneTemplate drone, int stars)
	{
		DroneUnlockedDialog dialog = this.rootUI.AddDialogPrefab<DroneUnlockedDialog>(Resources.Load<DroneUnlockedDialog>("UIPrefabs/DroneAlert"));
		dialog.Set(drone, DroneUnlockedDialog.UnlockTypes.RankedUp, stars);

		while (dialog.IsAliveAndOpen())
			yield return null;

		yield break;
	}
	
	private void OnLeaguePromotion(LeaguePromotionEvent e)
	{
		if (AreNotificationsSuppressed())
		{
			return;
		}

		// The seen league scores are reset before the sequence is queued, and only when
		// notifications are not suppressed.
		app.Network.LeagueRoom.SetSeenLeagueScores(null);
		
		this.sequenceRunner.QueueAppend<int>(OnLeaguePromotion_Sequence, e.League);
	}

	private IEnumerator OnLeaguePromotion_Sequence(int toTier)
	{
		// fromTier is offset from toTier by one
		LeaguePromotionDialog promotionDialog = this.rootUI.AddDialogPrefab<LeaguePromotionDialog>(Resources.Load<LeaguePromotionDialog>("UIPrefabs/LeaguePromotionAlert"));
		// The dialog takes the tier being left: a promotion to league 4 passes 3.
		promotionDialog.Set(toTier - 1);
		
		while (promotionDialog.IsAliveAndOpen())
			yield return null;
		
		// The league view opens only after the promotion dialog has closed, and the runner stays
		// held until the view closes too.
		LeagueViewDialog leagueViewDialog = this.rootUI.AddDialogPrefab<LeagueViewDialog>(Resources.Load<LeagueViewDialog>("UIPrefabs/LeagueViewMenu"));
		leagueViewDialog.PlayAnims();
		while (leagueViewDialog.IsAliveAndOpen())
			yield return null;
	}

	private void OnChestAwarding(ChestAwardingEvent e)
	{
		Reward[] rewards = e.Rewards;
		// Vault-unlock rewards are removed first, so WouldHaveAnyEffect judges only the rewards
		// that would be shown.
		rewards = rewards.FindAll(ShouldShowRewardInUI);

		// A chest award that arrives while suppressed, without effect, or during an active game is
		// dropped, not deferred.
		if (!AreNotificationsSuppressed() && app.Profile.Rewards.WouldHaveAnyEffect(rewards)
			&& !app.IsGameActive)
		{
			// The level is captured when the event is handled. A confirm button is requested
			// exactly when the award was not started by the user.
			this.sequenceRunner.InsertAppend<ChestTemplate, Reward[], int, bool>(OpenChestRewardDialog_Sequence, e.ChestTemplate, rewards, profileUtil.Profile.Resources.Level, !e.UserInitiated);
		}
		else
		{
			Logger.InfoCh("reward", "Suppressing chest awarding view because SuppressNotifications=", AreNotificationsSuppressed(), "App.IsGameActive=", app.IsGameActive);
		}
	}

	private bool ShouldShowRewardInUI(Reward reward)
	{
		// Used as the FindAll filter: true for every reward except a VaultUnlockReward.
		return !(reward is VaultUnlockReward); // Don't show rewards that are just vault unlocks with no other outcomes.
	}

	private void OnServerRewardsClaimed(ServerRewardClaimCompleteEvent e)
	{
		Reward[] rewards = e.Rewards;
		rewards = rewards.FindAll(ShouldShowRewardInUI);

		if (!AreNotificationsSuppressed() && app.Profile.Rewards.WouldHaveAnyEffect(rewards))
		{
			// The level is taken now, so the dialog shows the level held when the reward was
			// claimed even if it changes before the sequence runs.
			int levelAtRewardTime = profileUtil.Profile.Resources.Level;
			this.sequenceRunner.InsertAppend<Reward[], int, bool>(OnServerRewardsClaimed_Sequence, rewards, levelAtRewardTime, !e.UserInitiated);
		}
		else
		{
			// The log names the first reward's Id, falling back to its chest_id. It uses
			// "something" when the array is null or empty or its first entry is null.
			Logger.InfoCh("reward", "Suppressing notification for", rewards != null && rewards.Length > 0 && rewards[0] != null ? rewards[0].Id ?? rewards[0].chest_id : "something", "because", AreNotificationsSuppressed() ? "notifications suppressed" : "wouldn't have any effect");
		}
	}

	private void OnHolidayRewardsClaimed(HolidayRewardsClaimed claim)
	{
		IRewardInterceptDialog interceptDialog = null;
		RewardTemplate[] rewards = claim.rewardTier.rewards;

		// If the top dialog carries an IRewardInterceptDialog that accepts this holiday's rewards,
		// that dialog shows them directly, without the suppression check or the sequence queue.
		if (rootUI.Dialogs.CurrentDialog)
		{
			IRewardInterceptDialog cDialog = rootUI.Dialogs.CurrentDialog.GetComponent<IRewardInterceptDialog>();
			if (cDialog != null)
			{
				interceptDialog = cDialog;
				if (interceptDialog.CanIntercept(claim.holiday, rewards))
				{
					interceptDialog.Show(claim.holiday, rewards, profileUtil.Profile.Resources.Level, false);
					return;
				}
			}
		}


		if (!AreNotificationsSuppressed() && app.Profile.Rewards.WouldHaveAnyEffect(rewards))
		{
			// The holiday config serves as the rewards source, and no confirm button is requested.
			sequenceRunner.QueueAppend<HolidayConfig, RewardTemplate[], int, bool>(OpenChestRewardDialog_Sequence, claim.holiday, rewards, profileUtil.Profile.Resources.Level, false);
		}
		else
		{
			Logger.InfoCh("reward", "Suppressing notification for", claim.holiday.id, "because", AreNotificationsSuppressed() ? "notifications suppressed" : "wouldn't have any effect");
		}
	}

	private IEnumerator OnServerRewardsClaimed_Sequence(Reward[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		// Server rewards are shown as if they came from the configured server-awarded chest. The
		// inner sequence is stepped by hand so each of its yields passes through this one.
		ChestTemplate chest = GameConfigHandler.Instance.Data.GlobalConfig.ServerAwardedChestConfig;
		IEnumerator it = OpenChestRewardDialog_Sequence(chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);

		while (it.MoveNext())
		{
			yield return it.Current;
		}
	}
	
	/// <summary>
	/// Public and static so it can be run from outside this instance. The prefab is chosen in this
	/// order: the source's own PrefabResource (as a CurrencyRewardDialog), then the gacha dialog
	/// for Premium or IAP chests, then the default currency dialog.
	/// </summary>
	public static IEnumerator OpenChestRewardDialog_Sequence(IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton)
	{
		{
			BaseDialog chestRewardDialog;

			if (!string.IsNullOrEmpty(chest.PrefabResource))
			{
				chestRewardDialog = OpenChestRewardDialog<CurrencyRewardDialog>(chest.PrefabResource, chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
			}
			else if (chest.ChestType == ChestType.Premium || chest.ChestType == ChestType.IAP)
			{
				chestRewardDialog = OpenChestRewardDialog<GachaRewardDialog>("UIPrefabs/GatchaRewardDialog", chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
			}
			else
			{
				chestRewardDialog = OpenChestRewardDialog<CurrencyRewardDialog>("UIPrefabs/CurrencyRewardDialog", chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
			}

			while (chestRewardDialog.IsAliveAndOpen())
				yield return null;
		}

		// Once the reward dialog closes, the dialog now on top, if it is a BaseDialog, has its UI
		// state reapplied.
		RootUI rootUI = App.Instance.RootUI;
		if (rootUI.Dialogs.HasDialog)
		{
			BaseDialog nextDialog = rootUI.Dialogs.CurrentDialog as BaseDialog;

			if (nextDialog != null)
				nextDialog.SetUIState();
		}
	}

	private static T OpenChestRewardDialog<T>(string resourcePath, IRewardsSourceInfo chest, IRewardProxy[] rewards, int playerLevelAtTimeOfReward, bool useConfirmButton) where T : BaseDialog, IChestRewardDialog
	{
		// Reward dialogs are added to the RewardOverlayLayer rather than through AddDialogPrefab.
		T chestRewardDialog = App.Instance.RootUI.AddPrefabToLayer<T>(Resources.Load<T>(resourcePath), App.Instance.RootUI.RewardOverlayLayer);
		chestRewardDialog.Show(chest, rewards, playerLevelAtTimeOfReward, useConfirmButton);
		return chestRewardDialog;
	}

	private void OnVaultUnlocked(VaultUnlockEvent vaultUnlockEvent)
	{
		// The level is captured when the event arrives. Vault unlocks are queued with no
		// suppression check.
		int playerLevelAtTimeOfReward = profileUtil.Profile.Resources.Level;
		this.sequenceRunner.QueueAppend<VaultUnlockEvent, int>(VaultUnlockedSequence, vaultUnlockEvent, playerLevelAtTimeOfReward);
	}

	private IEnumerator VaultUnlockedSequence(VaultUnlockEvent vaultUnlockEvent, int playerLevelAtTimeOfReward)
	{
		// Looks for a VaultMenu, first on top of the dialog stack and then anywhere in the stack;
		// the ContainsDialog predicate records the first one it meets.
		VaultMenu vaultMenu = this.rootUI.Dialogs.CurrentDialog as VaultMenu;

		if (!vaultMenu)
		{
			this.rootUI.Dialogs.ContainsDialog(delegate(SABaseDialog d)
			{
				if (!vaultMenu)
				{
					vaultMenu = d as VaultMenu;
				}

				return vaultMenu != null;
			});

			if (vaultMenu)
			{
				// Waits until that menu reaches the top of the stack, or stops if it is destroyed
				// in the meantime.
				while (vaultMenu && this.rootUI.Dialogs.CurrentDialog != vaultMenu)
				{
					yield return null;
				}

				yield return null; // Wait one extra frame so that the Vault menu can open itself.
			}
		}

		if (!vaultMenu)
		{
			// With no vault menu found or left alive, a new one is opened in Auto mode.
			vaultMenu = VaultMenu.OpenVaultMenu(VaultDisplayMode.Auto);
		}

		// The unlock animation itself is driven by the menu's own sequence, forwarded yield by
		// yield.
		IEnumerator it = vaultMenu.VaultUnlockSequence(vaultUnlockEvent, playerLevelAtTimeOfReward);

		while (it.MoveNext())
		{
			yield return it.Current;
		}
	}

	private void OnVaultChange(VaultChange change)
	{
		VaultDisplayMode vaultDisplayMode = VaultDisplayMode.Normal;

		// The checks run in priority order: filled, then openable, then started (the amount going
		// from 0 to above 0). If prev is 0, new is 5 and nowFilled is set, the mode is NowFilled.
		if (change.nowFilled)
		{
			vaultDisplayMode = VaultDisplayMode.NowFilled;
		}
		else if (change.nowOpenable)
		{
			vaultDisplayMode = VaultDisplayMode.NowOpenable;
		}
		else if (change.prevAmount == 0 && change.newAmount > 0)
		{
			vaultDisplayMode = VaultDisplayMode.Started;
		}

		// Changes that leave the mode at Normal queue nothing.
		if (vaultDisplayMode != VaultDisplayMode.Normal)
		{
			this.sequenceRunner.QueueAppendOnce<VaultDisplayMode>(UpdateVaultMenu, vaultDisplayMode);
		}
	}

	/// <summary>
	/// The levels reached in the race and the gains it leaves for the vault are shown, on the menu
	/// after the race.
	/// </summary>
	private void OnRaceEnded(GameStateChange change)
	{
		// Level-ups held back during the race are replayed once the session is Terminated. Peek
		// leaves the front event in the queue for the dialog.
		if (change.newState == GameSessionModel.GameState.Terminated && LevelUpDialog.LevelEventQueue.Count > 0)
		{
			LevelUpDialog.LevelEvent levelEvent = LevelUpDialog.LevelEventQueue.Peek();
			this.sequenceRunner.QueueAppend<int, int>(OnLevelUp_Sequence, levelEvent.FromLevel, levelEvent.ToLevel);
		}
		// Pending vault additions are shown after the race with the Normal display mode.
		if (change.newState == GameSessionModel.GameState.Terminated && app.Profile.Vault.HasPendingAdditions())
		{
			this.sequenceRunner.QueueAppendOnce<VaultDisplayMode>(UpdateVaultMenu, VaultDisplayMode.Normal);
		}
	}

	private void OnVaultReprompt(VaultFilledReprompt _)
	{
		// A re-prompt for a filled vault reuses the same vault sequence in FilledRetrigger mode.
		this.sequenceRunner.QueueAppendOnce<VaultDisplayMode>(UpdateVaultMenu, VaultDisplayMode.FilledRetrigger);
	}

	private IEnumerator UpdateVaultMenu(VaultDisplayMode vaultDisplayMode)
	{
		VaultMenu vaultMenu = null;

		// Searches the dialog stack for an open VaultMenu. An existing menu is set up again with
		// the new mode rather than having a second one opened.
		app.RootUI.Dialogs.ContainsDialog(delegate(SABaseDialog d)
		{
			if (d is VaultMenu menu)
			{
				vaultMenu = menu;
			}

			return vaultMenu != null;
		});

		if (vaultMenu)
		{
			vaultMenu.Setup(App.Instance.Profile, vaultDisplayMode);
		}
		else
		{
			vaultMenu = VaultMenu.OpenVaultMenu(vaultDisplayMode);
		}

		// Holds the runner until the vault menu closes.
		while (vaultMenu.IsAliveAndOpen())
		{
			yield return null;
		}
	}
}
