/*
 * Shows a ranked leaderboard built from pooled rows, one row per clide, bound on enable to either
 * the league room model or the holiday model. Each refresh event from the model drops any
 * still-queued refresh and queues a coroutine. That coroutine reconciles rows with the new
 * entries, compares previously seen scores with current ones, and lays rows out. It may then
 * animate promotions one by one, stores the current scores as seen, and loads vehicle displays.
 * activeEntries (display order) and activeEntriesByClide always change together. The player's row
 * is mirrored into two sticky copies, which Update shows when that row scrolls past them.
 */
using AdinCore.Misc;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.Network;
using com.torvinex.pangolin.ui.holiday;
using com.torvinex.pangolin.util;
using com.torvinex.utils;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardWidget : MonoBehaviour
{
	/// <summary>
	/// Selects which model OnEnable binds to and the log channel. GetHolidayConfig returns null for
	/// League.
	/// </summary>
	public enum LeaderboardType
	{
		League = 0,
		Holiday = 1,
	}

	[SerializeField]
	LeaderboardType Type;

	[SerializeField]
	RectTransform topStickyContainer;

	[SerializeField]
	RectTransform bottomStickyContainer;

	[SerializeField]
	LeaderboardElement TopSticky;

	[SerializeField]
	LeaderboardElement BottomSticky;

	[SerializeField]
	LeaderboardElement LeaderboardElementPrefab;

	[SerializeField]
	ScrollRect ScrollRect;

	[SerializeField]
	RectTransform LeaderboardContent;

	[SerializeField]
	GameObject LoadingRoot;

	/// <summary>
	/// When set, seen scores are reset to current scores and four random entries get lower ones, so
	/// some rows always move.
	/// </summary>
	[SerializeField]
	bool debugAlwaysMoveSomeEntries;

	/// <summary>
	/// When set after the first update, an entry with no seen score starts from 0. Its score then
	/// tweens up and it climbs from the bottom, instead of starting at its current score.
	/// </summary>
	[SerializeField]
	bool newEntriesFromZero;

	/// <summary>
	/// Row of the local player, assigned in SetupInitialLeaderboard and cleared when that row is
	/// released. Rank and score changes on it are copied to TopSticky and BottomSticky.
	/// </summary>
	LeaderboardElement PlayerElement;

	[SerializeField]
	HolidayRewardTiers rewardTiers;

	bool showStickyPlayer;

	LeaderboardModel leaderboardModel;
	string mockLeaderboardLocalClide;
	/// <summary>
	/// Read only in Start, so later changes do not reach ScrollRect.vertical.
	/// </summary>
	public bool AllowScrolling = true;

	GameObjectPool pool;

	[Header("Leaderboard Animation Stuff")]
	[SerializeField]
	float initialDuration = 0.25f; // time before anything happens

	[SerializeField]
	float shuffleDurationBase = 0.5f;
	[SerializeField]
	Ease scrollEasing = Ease.InOutQuad;
	[SerializeField]
	Ease entryEasing = Ease.InOutCubic;

	[SerializeField]
	float shuffleDurationPerEntry = 0.1f;
	/// <summary>
	/// Caps how many moving rows per refresh get the scroll-and-shuffle animation. Later movers
	/// snap to their place.
	/// </summary>
	[SerializeField]
	int maxAnimations = 3;

	/// <summary>
	/// Runs refresh coroutines in order. HandleLeaderboardRefresh clears its queue before
	/// appending, and the task checks HasQueuedSequences to stop early once newer data is waiting.
	/// </summary>
	readonly SequenceRunner refreshSequenceRunner = new SequenceRunner("LeaderboardRefresh");

	/// <summary>
	/// Rows in on-screen order. Index i is shown as rank i + 1 by SetRankTextsFromPositions.
	/// </summary>
	readonly List<LeaderboardElement> activeEntries = new List<LeaderboardElement>();
	readonly Dictionary<string, LeaderboardElement> activeEntriesByClide = new Dictionary<string, LeaderboardElement>();

	[SerializeField]
	float carShowDelay = 0.16f;

	/// <summary>
	/// Stays true until a refresh gets past rank-change activation. An empty refresh leaves it
	/// true, so the next non-empty one still jumps the scroll to the player.
	/// </summary>
	bool firstUpdate = true;

	/// <summary>
	/// Taken in OnDisable so the refresh runner is paused while hidden, and released on the next
	/// OnEnable.
	/// </summary>
	SALocker.LockToken refreshPauseLock;

	void Awake()
	{
		pool = gameObject.AddMissingComponent<GameObjectPool>();
		// LayoutEntries later reparents a row to LeaderboardContent only when its parent differs.
		pool.ReparentInPool = false;
	}

	protected void OnEnable()
	{
		var app = App.Instance;

		// The model is picked once and kept across disable and enable cycles.
		if (leaderboardModel == null)
		{
			if (app)
			{
				if (Type == LeaderboardType.League)
				{
					leaderboardModel = app.Network.LeagueRoom;
				}
				else
				{
					leaderboardModel = app.Profile.Holidays.LeaderboardModel;
				}
			}
		}

		// Sticky copies come from the row prefab when not assigned in the inspector, placed at
		// their container's origin.
		if (topStickyContainer && !TopSticky)
		{
			TopSticky = Instantiate(LeaderboardElementPrefab, topStickyContainer);
			TopSticky.transform.localPosition = Vector3.zero;
		}

		if (bottomStickyContainer && !BottomSticky)
		{
			BottomSticky = Instantiate(LeaderboardElementPrefab, bottomStickyContainer);
			BottomSticky.transform.localPosition = Vector3.zero;
		}

		if (refreshPauseLock != null)
		{
			refreshPauseLock.Release();
			refreshPauseLock = null;
		}

		// Subscribed here and unsubscribed in OnDisable, so each enabled period has one listener.
		// Data requested by StartRefresh arrives through HandleLeaderboardRefresh.
		leaderboardModel.RefreshLeagueRoomEntries.AddListener(HandleLeaderboardRefresh);
		leaderboardModel.StartRefresh();

		if (app)
		{
			app.Bus.AddListener<com.torvinex.pangolin.events.PlayerDetailsChangedEvent>(OnProfileDetailsChanged);
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[ContextMenu("Update Random Mock Data")]
	void UpdateRandomMockData()
	{
		// Product of two values from 1 to 3, so 1, 2, 3, 4, 6 or 9 updates.
		int numToUpdate = UnityEngine.Random.Range(1, 4) * UnityEngine.Random.Range(1, 4);
		UpdateMockData(numToUpdate);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[ContextMenu("Update 1x Mock Data")]
	void Update1MockData() { UpdateMockData(1); }

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[ContextMenu("Update 4x Mock Data")]
	void Update4MockData() { UpdateMockData(4); }

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[ContextMenu("Update 16x Mock Data")]
	void Update16MockData() { UpdateMockData(16); }

	/// <summary>
	/// Needs mockEntries filled by GenerateMockData first. The same index may be picked more than
	/// once, adding up to 999 * 999 = 998001 each time.
	/// </summary>
	void UpdateMockData(int numToUpdate)
	{
		while (numToUpdate-- > 0)
		{
			var i = UnityEngine.Random.Range(0, mockEntries.Count);
			var entry = mockEntries[i];
			// The picked entry is replaced by a raised deep copy rather than edited in place.
			entry = (com.torvinex.pangolin.model.LeagueRoomEntryTO)entry.DeepCopy();
			entry.Score += UnityEngine.Random.Range(0, 1000) * UnityEngine.Random.Range(0, 1000);
			mockEntries[i] = entry;
		}

		leaderboardModel.ReceiveNewData(mockEntries);
	}

	List<com.torvinex.pangolin.model.LeagueRoomEntryTO> mockEntries;

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[ContextMenu("Generate Mock Data")]
	void GenerateMockData()
	{
		if (mockEntries == null)
		{
			mockEntries = new List<com.torvinex.pangolin.model.LeagueRoomEntryTO>();
			LeaderboardHelpers.GenerateBotsForLeaderboard(50, 0, 1000000, mockEntries);
			// Gives one mock entry the player's clide so the player row, stickies and player-based
			// scrolling can be exercised. This needs at least 16 generated entries.
			mockEntries[15].Clide = GetPlayerClide();
		}

		leaderboardModel.ReceiveNewData(mockEntries);
	}

	protected void Start()
	{
		ScrollRect.vertical = AllowScrolling;

		// Uses the app's coroutine runner when an App exists, otherwise one added to this object.
		refreshSequenceRunner.Activate(App.Instance ? App.Instance.CoroutineRunner : gameObject.AddMissingComponent<PangolinCoroutineRunner>());
	}

	protected void OnDisable()
	{
		// Pauses rather than clears, so a queued refresh can resume once the lock is released in
		// OnEnable.
		refreshPauseLock = refreshSequenceRunner.PauseLock();

		leaderboardModel.RefreshLeagueRoomEntries.RemoveListener(HandleLeaderboardRefresh);

		var app = App.Instance;
		if (app)
		{
			app.Bus.RemoveListener<com.torvinex.pangolin.events.PlayerDetailsChangedEvent>(OnProfileDetailsChanged);
		}
	}

	void OnDestroy()
	{
		if (refreshSequenceRunner != null)
		{
			refreshSequenceRunner.Deactivate();
		}
	}

	/// <summary>
	/// Pushes the new name and image to the player row and both sticky copies, whichever exist.
	/// </summary>
	void OnProfileDetailsChanged(com.torvinex.pangolin.events.PlayerDetailsChangedEvent e)
	{
		var playerProfile = e.PlayerProfile;
		if (PlayerElement != null)
		{
			PlayerElement.SetNameAndProfileImage(playerProfile.Name, playerProfile.ProfileImage);
		}

		if (TopSticky != null)
		{
			TopSticky.SetNameAndProfileImage(playerProfile.Name, playerProfile.ProfileImage);
		}

		if (BottomSticky != null)
		{
			BottomSticky.SetNameAndProfileImage(playerProfile.Name, playerProfile.ProfileImage);
		}
	}

	void HandleLeaderboardRefresh(List<LeagueRoomEntryModel> entries)
	{
		var logCh = Type == LeaderboardType.Holiday ? "Holiday" : "Leagues";

		Logger.InfoCh(logCh, "Enqueueing LeaderboardRefreshTask", entries.Count);
		// Drops older queued refreshes so only the newest data is processed. The list is copied
		// because the task sorts it in place.
		refreshSequenceRunner.Clear();
		refreshSequenceRunner.QueueAppend(LeaderboardRefreshTask, new List<LeagueRoomEntryModel>(entries));
	}

	IEnumerator LeaderboardRefreshTask(List<LeagueRoomEntryModel> entries)
	{
		// Time-stamped prefix tells interleaved runs apart in the log.
		var logPrefix = "LeaderboardRefreshTask." + DateTime.UtcNow.ToString("hhmmss.fff");
		var logCh = Type == LeaderboardType.Holiday ? "Holiday" : "Leagues";
		Logger.InfoCh(logCh, logPrefix, "Starting", entries.Count, "entries");

		showStickyPlayer = true;

		// No entries releases every row and shows the loading view again.
		if (entries.Count <= 0 )
		{
			ClearAllEntries();
			Logger.InfoCh(logCh, logPrefix, "Ignoring leaderboard nothing in it");
			GameObjectUtils.SetActiveIfExists(LoadingRoot, true);
			yield break;
		}

		// Rows whose clide left the data go back to the pool before any lookup by clide.
		ClearUnusedUIs(entries);

		// Order matters: GetRankPositionsFromScores sorts entries by previous scores in place, so
		// SortByScore must run after it to restore current-score order.
		var previousScoresByClide = GetPreviousSeenScores(entries);
		var scoreByClide = GetLeagueScores(entries);
		var previousSeenRankPositions = GetRankPositionsFromScores(entries, previousScoresByClide);

		SortByScore(entries);

		// Animation needs the feature flag and either no App or a tutorial with nothing to do.
		bool shouldAnimateLeaderboard = FeatureFlags.AnimatedLeaderboard && (App.Instance == null || !App.Instance.Tutorial.HasAnythingToDo());

		if (shouldAnimateLeaderboard)
		{
			// Animated runs start rows at their previous scores and previous rank order. Otherwise
			// the final state is shown directly, with prevRank equal to rank.
			SetupInitialLeaderboard(entries, previousScoresByClide, previousSeenRankPositions, shouldAnimateLeaderboard);
		}
		else
		{
			SetupInitialLeaderboard(entries, scoreByClide, null, shouldAnimateLeaderboard);
		}

		if (firstUpdate)
		{
			// Jumps without a tween on the first update so the view opens centred on the player.
			ScrollRect.verticalNormalizedPosition = GetNormalizedScrollPosition(GetPlayerIndex(activeEntries));
		}

		LoadingRoot.SetActive(false);

		var movedLeaderboardScroll = false;

		if (shouldAnimateLeaderboard)
		{
			// Works on a copy ordered by new rank, because activeEntries itself is reordered as
			// each row is processed.
			var updatingEntries = new List<LeaderboardElement>(activeEntries);
			SortByRank(updatingEntries);

			var dialog = GetComponentInParent<BaseDialog>();
			Logger.InfoCh(logCh, logPrefix, "waiting for:", dialog != null && dialog.IsTransitioning ? "Dialog transition to finish." : string.Empty, IsGlobalSequenceRunnerRunning() ? "App sequence runner." : string.Empty);
			// Holds animation until the parent dialog stops transitioning and the app's global
			// runner is idle.
			while ((dialog != null && dialog.IsTransitioning) || IsGlobalSequenceRunnerRunning())
			{
				yield return null;
			}

			Logger.InfoCh(logCh, logPrefix, "waiting", initialDuration, "seconds before animating");
			yield return new WaitForSeconds(initialDuration);

			int numAnimations = 0;

			foreach (var updatingEntry in updatingEntries)
			{
				// startIndex is the row's current slot, already shifted by earlier moves. endIndex
				// is its final 0-based slot.
				var startIndex = activeEntries.IndexOf(updatingEntry);
				var endIndex = updatingEntry.RankNumber - 1;

				// Both lookups hold every entry's clide: previous scores were filled in by
				// GetPreviousSeenScores, current ones by GetLeagueScores.
				var prevScore = previousScoresByClide[updatingEntry.Clide];
				var newScore = scoreByClide[updatingEntry.Clide];

				// A row that stays put only tweens its score.
				if (startIndex == endIndex)
				{
					TweenEntryScore(updatingEntry, prevScore, newScore, shuffleDurationBase);
					continue;
				}

				// Animates only moves whose span touches the player's rank or the one below.
				// Example: player at index 9 (rank 10); a row going 14 to 8 has min 8 ≤ 11 and max
				// 14 ≥ 10, so it animates while fewer than maxAnimations have run. A row going 20
				// to 15 has min 15 > 11 and snaps.
				var playerIndex = GetPlayerIndex(activeEntries);
				var entryMinIndex = Mathf.Min(updatingEntry.RankNumber, updatingEntry.PrevRankNumber);
				var entryMaxIndex = Mathf.Max(updatingEntry.RankNumber, updatingEntry.PrevRankNumber);
				var currentPlayerRank = playerIndex + 1;
				var shouldAnimate =
					entryMinIndex <= (currentPlayerRank + 1) &&
					entryMaxIndex >= currentPlayerRank &&
					numAnimations < maxAnimations;

				if (shouldAnimate)
				{
					numAnimations++;
					// First scrolls to where the row sits now and waits, then puts it last among
					// siblings so it draws above rows it passes.
					var startScrollPosition = GetNormalizedScrollPosition(startIndex);
					DOTween.To(() =>
					{
						return ScrollRect.verticalNormalizedPosition;
					}, a => { ScrollRect.verticalNormalizedPosition = a; }, startScrollPosition, initialDuration).SetEase(scrollEasing);
					yield return new WaitForSeconds(initialDuration);

					updatingEntry.transform.SetAsLastSibling();
					yield return updatingEntry.StartMoving();
				}

				// The list is reordered before layout so the following layout and tweens target
				// the new order.
				activeEntries.RemoveAt(startIndex);
				activeEntries.Insert(endIndex, updatingEntry);

				Logger.InfoCh(logCh, logPrefix, "processing promotion ", shouldAnimate ? "ANIMATED" : "not animated", updatingEntry.PrevRankNumber, "->", updatingEntry.RankNumber, "score:", prevScore, "->", newScore, updatingEntry.Clide);
				var endRank = endIndex + 1;
				if (shouldAnimate)
				{
					// The shuffle runs longer the more places a row moves. Example: 0.5 + 0.1 *
					// (9 - 2) = 1.2 seconds.
					var shuffleDuration = shuffleDurationBase + shuffleDurationPerEntry * Mathf.Abs(startIndex - endIndex);

					// With false, only tier headers and content height are updated. Rows stay
					// where they are so AnimateEntries can tween them from there.
					LayoutEntries(false);
					AnimateEntries(shuffleDuration);

					// Tweens the rank as a number so the text counts through intermediate ranks.
					// The check skips updates once the row object is destroyed.
					var movingRank = startIndex + 1;
					LeaderboardElement capturedPromotingEntry = updatingEntry;
					DOTween.To(
						() =>
						{
							return movingRank;
						},
						(r) =>
						{
							if (capturedPromotingEntry)
							{
								movingRank = r;
								SetEntryRank(capturedPromotingEntry, r);
							}
						}, endRank, shuffleDuration);

					TweenEntryScore(updatingEntry, prevScore, newScore, shuffleDuration);
					var endScrollPosition = GetNormalizedScrollPosition(endIndex);
					DOTween.To(() =>
					{
						return ScrollRect.verticalNormalizedPosition;
					}, a => { ScrollRect.verticalNormalizedPosition = a; }, endScrollPosition, shuffleDuration).SetEase(scrollEasing);

					yield return new WaitForSeconds(shuffleDuration);

					yield return updatingEntry.StopMoving();
					movedLeaderboardScroll = true;
				}
				else
				{
					// Non-animated moves take their final rank, score and position at once.
					SetEntryRank(updatingEntry, endRank);
					SetEntryScore(updatingEntry, newScore);
					LayoutEntries();
				}

				// Renumbers every row from its slot, so rows pushed aside by this move show their
				// new rank.
				SetRankTextsFromPositions();
			}
		}

		// Index into entries sorted by current score. GetPlayerIndex gives 0 when the player is
		// absent.
		var playerIdx = GetPlayerIndex(entries);

		// After animated moves the view was left at the last mover, so it scrolls back to the
		// player.
		if (movedLeaderboardScroll)
		{
			var endScrollPosition = GetNormalizedScrollPosition(playerIdx);
			DOTween.To(() =>
			{
				return ScrollRect.verticalNormalizedPosition;
			}, a => { ScrollRect.verticalNormalizedPosition = a; }, endScrollPosition, initialDuration).SetEase(scrollEasing);
		}

		// These become the seen scores the next refresh animates from.
		leaderboardModel.SetSeenLeagueScores(scoreByClide);

		showStickyPlayer = true;

		if (shouldAnimateLeaderboard)
		{
			Logger.InfoCh(logCh, logPrefix, "activating rank changes");
			// Waits one frame after each row whose rank change activates, staggering them down the
			// list.
			for (int i = 0; i < activeEntries.Count; ++i)
			{
				var entryUi = activeEntries[i];
				var r = entryUi.ActivateRankChange();
				if (r)
				{
					yield return null;
				}
			}
		}

		firstUpdate = false;

		// Newer data is waiting, so vehicle loading is skipped for this stale run.
		if (refreshSequenceRunner.HasQueuedSequences)
		{
			yield break;
		}


		// Loads vehicles row by row in display order, plus the sticky copies at the player's slot.
		// After each awaited load it checks for newer data.
		for (int i = 0; i < activeEntries.Count; ++i)
		{
			var entryUi = activeEntries[i];
			Logger.InfoCh(logCh, logPrefix, "loading vehicle display");
			var childTask = entryUi.LoadVehicleDisplay();
			if (childTask != null)
			{
				yield return childTask;

				if (refreshSequenceRunner.HasQueuedSequences)
				{
					yield break;
				}
			}

			var isPlayer = (playerIdx == i);

			if (isPlayer)
			{
				childTask = TopSticky.LoadVehicleDisplay();
				if (childTask != null)
				{
					yield return childTask;
					if (refreshSequenceRunner.HasQueuedSequences)
					{
						yield break;
					}
				}

				childTask = BottomSticky.LoadVehicleDisplay();
				if (childTask != null)
				{
					yield return childTask;
					if (refreshSequenceRunner.HasQueuedSequences)
					{
						yield break;
					}
				}
			}
		}

		// Starts vehicle animations one row per carShowDelay seconds, stopping if newer data is
		// queued.
		for (int i = 0; i < activeEntries.Count; ++i)
		{
			Logger.InfoCh(logCh, logPrefix, "starting vehicle display animation");
			var entryUi = activeEntries[i];
			entryUi.StartVehicleDisplayAnimation();

			var isPlayer = (playerIdx == i);
			if (isPlayer)
			{
				TopSticky.StartVehicleDisplayAnimation();
				BottomSticky.StartVehicleDisplayAnimation();
			}

			yield return new WaitForSeconds(carShowDelay);
			if (refreshSequenceRunner.HasQueuedSequences)
			{
				yield break;
			}
		}
	}

	/// <summary>
	/// Only the player's row passes sticky copies, so its score tween also drives them.
	/// </summary>
	private void TweenEntryScore(LeaderboardElement updatingEntry, long prevScore, long newScore, float shuffleDuration)
	{
		LeaderboardElement stickyTop = null;
		LeaderboardElement stickyBottom = null;
		if (updatingEntry == PlayerElement)
		{
			stickyTop = TopSticky;
			stickyBottom = BottomSticky;
		}
		updatingEntry.TweenScore(prevScore, newScore, shuffleDuration, stickyTop, stickyBottom);
	}

	private void SetEntryRank(LeaderboardElement updatingEntry, int r)
	{
		updatingEntry.SetRank(r);

		if (updatingEntry == PlayerElement)
		{
			if (TopSticky)
			{
				TopSticky.SetRank(r);
			}

			if (BottomSticky)
			{
				BottomSticky.SetRank(r);
			}
		}
	}

	private static void SetEntryScore(LeaderboardElement updatingEntry, long score) => updatingEntry.SetScore(score);

	/// <summary>
	/// False without an App, so editor runs never wait on it.
	/// </summary>
	private static bool IsGlobalSequenceRunnerRunning() => App.Instance && App.Instance.SequenceRunner.HasAnythingToDo();

	/// <summary>
	/// Holiday boards use the profile's latest holiday when an App exists, otherwise the config
	/// handler's current holiday.
	/// </summary>
	HolidayConfig GetHolidayConfig()
	{
		if (Type == LeaderboardType.Holiday)
		{
			var app = App.Instance;
			if (app)
			{
				return app.Profile.Holidays.GetLatestHoliday();
			}
			else
			{
				return GameConfigHandler.Instance.GetCurrentHoliday();
			}
		}

		return null;
	}

	/// <summary>
	/// Entries must already be sorted by current score, because rank is position + 1.
	/// initialSortScores must hold every clide, and initialRankPositions too when given. Existing
	/// rows are reused by clide; new ones come from the pool and are appended.
	/// </summary>
	void SetupInitialLeaderboard(List<LeagueRoomEntryModel> entries, Dictionary<string, long> initialSortScores, Dictionary<string, int> initialRankPositions, bool shouldAnimateLeaderboard)
	{
		var room = GetHolidayConfig();

		var playerClide = GetPlayerClide();
		for (int i = 0; i < entries.Count; ++i)
		{
			var entry = entries[i];
			var rank = i + 1;
			var score = initialSortScores[entry.Clide];
			var prevRank = initialRankPositions != null ? initialRankPositions[entry.Clide] : rank;

			LeaderboardElement entryUi;
			if (!activeEntriesByClide.TryGetValue(entry.Clide, out entryUi))
			{
				entryUi = pool.TryGetC<LeaderboardElement>(LeaderboardElementPrefab, LeaderboardContent, true);
				entryUi.Clide = entry.Clide;

				activeEntries.Add(entryUi);
				activeEntriesByClide[entryUi.Clide] = entryUi;
			}

			var isPlayer = string.Equals(entry.Clide, playerClide, StringComparison.Ordinal);
			// A missing PlayerInfo is replaced with an empty object so the vehicle fields read
			// defaults.
			var info = entry.PlayerInfo ?? new com.torvinex.pangolin.model.LeagueRoomPlayerInfoTO();

			if (isPlayer)
			{
				TopSticky.Set(rank, score, entry.GetName(), entry.PortraitSprite, entry.Level, isPlayer, prevRank, shouldAnimateLeaderboard, info.CarLevel, info.BodyId, info.PaintId, info.LiverySlot, room);
				BottomSticky.Set(rank, score, entry.GetName(), entry.PortraitSprite, entry.Level, isPlayer, prevRank, shouldAnimateLeaderboard, info.CarLevel, info.BodyId, info.PaintId, info.LiverySlot, room);
				PlayerElement = entryUi;
			}

			entryUi.Set(rank, score, entry.GetName(), entry.PortraitSprite, entry.Level, isPlayer, prevRank, shouldAnimateLeaderboard, info.CarLevel, info.BodyId, info.PaintId, info.LiverySlot, room);
		}

		// Animated runs lay rows out in previous-rank order so they begin at their old places.
		if (shouldAnimateLeaderboard)
		{
			SortByPrevRank(activeEntries);
		}
		else
		{
			SortByRank(activeEntries);
		}

		LayoutEntries();
	}

	/// <summary>
	/// Falls back to "local" when no App exists.
	/// </summary>
	static string GetPlayerClide() => App.Instance ? App.Instance.Profile.GetServerOrLocalClide() : "local";

	/// <summary>
	/// Compacts in place: kept rows slide down to activeCount and released rows are dropped.
	/// Example: A, B, C with B gone becomes A, C, C, then RemoveRange trims it to A, C.
	/// </summary>
	void ClearUnusedUIs(List<LeagueRoomEntryModel> entries)
	{
		int activeCount = 0;
		for (int i = 0; i < activeEntries.Count; ++i)
		{
			var entryUi = activeEntries[i];
			var entryUiClide = entryUi.Clide;
			if (EntriesHaveClide(entries, entryUiClide))
			{
				activeEntries[activeCount++] = entryUi;
			}
			else
			{
				GameObjectPool.Release(entryUi);
				activeEntriesByClide.Remove(entryUiClide);
				if (entryUi == PlayerElement)
				{
					PlayerElement = null;
				}
			}
		}

		if (activeCount < activeEntries.Count)
		{
			activeEntries.RemoveRange(activeCount, activeEntries.Count - activeCount);
		}
	}

	static bool EntriesHaveClide(List<LeagueRoomEntryModel> entries, string clide)
	{
		bool containsClide = false;

		foreach (var entry in entries)
		{
			if (clide == entry.Clide)
			{
				containsClide = true; break;
			}

		}

		return containsClide;
	}

	/// <summary>
	/// Sorts entries in place by the given scores and maps each clide to position + 1.
	/// </summary>
	static Dictionary<string, int> GetRankPositionsFromScores(List<LeagueRoomEntryModel> entries, Dictionary<string, long> previousSeenScores)
	{
		SortByScore(entries, previousSeenScores);

		var rankPositions = new Dictionary<string, int>();
		for (int i = 0; i < entries.Count; ++i)
		{
			rankPositions[entries[i].Clide] = i + 1;
		}

		return rankPositions;
	}

	/// <summary>
	/// Entries without a seen score are added to the dictionary returned by the model before it is
	/// returned.
	/// </summary>
	Dictionary<string, long> GetPreviousSeenScores(List<LeagueRoomEntryModel> entries)
	{
		var previousSeenScores = leaderboardModel.GetSeenLeagueScores();

		if (debugAlwaysMoveSomeEntries)
		{
			MockPreviousSeenScores(entries, previousSeenScores);
		}

		foreach (var entry in entries)
		{
			if (!previousSeenScores.ContainsKey(entry.Clide))
			{
				// Example: a newcomer with score 500 starts from 0 when newEntriesFromZero is set
				// after the first update, otherwise from 500.
				previousSeenScores[entry.Clide] = (newEntriesFromZero && !firstUpdate) ? 0L : entry.Score;
			}
		}

		return previousSeenScores;
	}

	/// <summary>
	/// Returns every row to the pool and empties both lookups, including the player reference.
	/// </summary>
	void ClearAllEntries()
	{
		foreach (var entryUi in activeEntries)
		{
			GameObjectPool.Release(entryUi);
		}
		activeEntries.Clear();
		activeEntriesByClide.Clear();
		PlayerElement = null;
	}

	static void SortByScore(List<LeagueRoomEntryModel> entries)
	{
		LeaderboardHelpers.SortLeaderboard(entries, e => e.Clide, e => e.Score);
	}

	static void SortByRank(List<LeaderboardElement> leaderboardElements)
	{
		LeaderboardHelpers.SortLeaderboard(leaderboardElements, e => e.Clide, e => -e.RankNumber);
	}

	static void SortByPrevRank(List<LeaderboardElement> leaderboardElements)
	{
		LeaderboardHelpers.SortLeaderboard(leaderboardElements, e => e.Clide, e => -e.PrevRankNumber);
	}

	void SetRankTextsFromPositions()
	{
		for (int i = 0; i < activeEntries.Count; ++i)
		{
			var entryUi = activeEntries[i];
			var rank = i + 1;
			SetEntryRank(entryUi, rank);
		}
	}

	/// <summary>
	/// Current score per clide. A repeated clide keeps its last score.
	/// </summary>
	Dictionary<string, long> GetLeagueScores(List<LeagueRoomEntryModel> entries)
	{
		var previousSeenScores = new Dictionary<string, long>();

		for (int i = 0; i < entries.Count; ++i)
		{
			var entry = entries[i];
			previousSeenScores[entry.Clide] = entry.Score;
		}

		return previousSeenScores;
	}

	/// <summary>
	/// The last match wins. 0 is returned when none matches, the same as a player in first place.
	/// </summary>
	static int GetPlayerIndex(List<LeagueRoomEntryModel> entries)
	{
		var playerIndex = 0;
		var playerClide = GetPlayerClide();
		for (var i = 0; i < entries.Count; i++)
		{
			var isPlayer = entries[i].Clide == playerClide;
			if (isPlayer)
			{
				playerIndex = i;
			}
		}

		return playerIndex;
	}

	/// <summary>
	/// Same search over rows instead of entries.
	/// </summary>
	static int GetPlayerIndex(List<LeaderboardElement> entries)
	{
		var playerIndex = 0;
		var playerClide = GetPlayerClide();
		for (var i = 0; i < entries.Count; i++)
		{
			var isPlayer = entries[i].Clide == playerClide;
			if (isPlayer)
			{
				playerIndex = i;
			}
		}

		return playerIndex;
	}

	/// <summary>
	/// Resets all seen scores to current, then four times takes an entry from index 0 to Count - 2
	/// and gives it a fraction of a score from its own slot or lower. Example: a relative score of
	/// 1000 with factors 0.5 and 0.4 gives 1000 * (1 - 0.2) = 800.
	/// </summary>
	static void MockPreviousSeenScores(List<LeagueRoomEntryModel> entries, Dictionary<string, long> previousSeenScores)
	{
		for (int i = 0; i < entries.Count; ++i)
		{
			var entry = entries[i];
			previousSeenScores[entry.Clide] = entry.Score;
		}

		for (int i = 0; i < 4; ++i)
		{
			var modIndex = UnityEngine.Random.Range(0, entries.Count - 1);
			var mod = entries[modIndex];

			var modRelativeIndex = UnityEngine.Random.Range(modIndex, entries.Count);

			var modRelative = entries[modRelativeIndex];

			var newScore = (long)(modRelative.Score * (1 - UnityEngine.Random.Range(0, 1.0f) * UnityEngine.Random.Range(0, 1.0f)));

			previousSeenScores[mod.Clide] = newScore;
		}
	}

	static void SortByScore(List<LeagueRoomEntryModel> entries, Dictionary<string, long> previousSeenScores)
	{
		LeaderboardHelpers.SortLeaderboard(entries, e => e.Clide, e => previousSeenScores[e.Clide]);
	}

	/// <summary>
	/// Sums the heights of rows and tier headers up to and including index, and over all rows. It
	/// returns the position that centres that row, where 1 is the top. Example: 20 rows of 100 and
	/// a 500 viewport, index 9: 1 - (1000 - 250) / 1500 = 0.5. Index 0 gives 1.1, clamped to 1.
	/// </summary>
	float GetNormalizedScrollPosition(int index)
	{
		List<HolidayTierRewards> rewards = null;
		var currentRewardTierIndex = 0;
		if (rewardTiers)
		{
			rewards = rewardTiers.GetTierRewards();
		}

		var viewportHeight = ((RectTransform)ScrollRect.transform).rect.height;

		var sizeAtIndex = 0.0f;
		var totalHeight = 0.0f;
		for (var i = 0; i < activeEntries.Count; ++i)
		{
			// Tiers are matched in list order: a header is counted before the row whose rank
			// equals its rankTop, so tiers must come ordered by rankTop.
			if (rewards != null && currentRewardTierIndex < rewards.Count)
			{
				var rank = i + 1;
				var tier = rewards[currentRewardTierIndex];
				if (tier.TierConfig.rankTop == rank)
				{
					var tierRoot = (RectTransform)tier.transform;

					if (i <= index)
					{
						sizeAtIndex += tierRoot.sizeDelta.y;
					}

					totalHeight += tierRoot.sizeDelta.y;

					currentRewardTierIndex++;
				}
			}

			var entryUi = activeEntries[i];

			var entryUiT = (RectTransform)entryUi.transform;

			if (i <= index)
			{
				sizeAtIndex += entryUiT.sizeDelta.y;
			}

			totalHeight += entryUiT.sizeDelta.y;
		}

		return Mathf.Clamp01(1 - (sizeAtIndex - viewportHeight * 0.5f) / (totalHeight - viewportHeight));
	}

	/// <summary>
	/// Stacks from y 0 downwards, with each tier header placed before the row ranked at its
	/// rankTop. Example: header 50 and rows 100 put the header at 0, rank 1 at -50 and rank 2 at
	/// -150. Tiers left over go below the last row, and the content height is set to the stack's
	/// total.
	/// </summary>
	void LayoutEntries(bool layoutEntries = true)
	{
		List<HolidayTierRewards> rewards = null;
		var currentRewardTierIndex = 0;
		if (rewardTiers)
		{
			rewards = rewardTiers.GetTierRewards();
		}

		var height = 0f;
		for (int i = 0; i < activeEntries.Count; ++i)
		{
			if (rewards != null && currentRewardTierIndex < rewards.Count)
			{
				var rank = i + 1;
				var tier = rewards[currentRewardTierIndex];
				if (tier.TierConfig.rankTop == rank)
				{
					var tierRoot = (RectTransform)tier.transform;
					tierRoot.anchoredPosition3D = new Vector3(0, height, 0);

					height -= tierRoot.sizeDelta.y;

					currentRewardTierIndex++;
				}
			}

			var entryUi = activeEntries[i];
			var entryUiT = (RectTransform)entryUi.transform;

			if (layoutEntries)
			{
				if (entryUiT.transform.parent != LeaderboardContent)
				{
					entryUiT.transform.SetParent(LeaderboardContent, false);
				}

				entryUiT.anchoredPosition3D = new Vector3(0, height, 0);
			}

			height -= entryUiT.sizeDelta.y;
		}

		if (rewards != null)
		{
			for (; currentRewardTierIndex < rewards.Count; ++currentRewardTierIndex)
			{
				var tier = rewards[currentRewardTierIndex];
				var tierRoot = (RectTransform)tier.transform;
				tierRoot.anchoredPosition3D = new Vector3(0, height, 0);

				height -= tierRoot.sizeDelta.y;
			}
		}

		LeaderboardContent.sizeDelta = new Vector2(LeaderboardContent.sizeDelta.x, -height);
	}

	/// <summary>
	/// Targets the same row positions as LayoutEntries but tweens them, leaving headers and content
	/// height to LayoutEntries(false).
	/// </summary>
	void AnimateEntries(float duration)
	{   
		List<HolidayTierRewards> rewards = null;
		var currentRewardTierIndex = 0;
		if (rewardTiers)
		{
			rewards = rewardTiers.GetTierRewards();
		}

		float height = 0;
		for (var i = 0; i < activeEntries.Count; ++i)
		{
			if (rewards != null && currentRewardTierIndex < rewards.Count)
			{
				var rank = i + 1;
				var tier = rewards[currentRewardTierIndex];
				if (tier.TierConfig.rankTop == rank)
				{
					var tierRoot = (RectTransform)tier.transform;
					height -= tierRoot.sizeDelta.y;

					currentRewardTierIndex++;
				}
			}

			var entryUi = activeEntries[i];

			var entryUiT = (RectTransform)entryUi.transform;

			StartTween(entryUiT, new Vector3(0, height), duration);

			height -= entryUiT.sizeDelta.y;
		}
	}

	void StartTween(RectTransform entryTransform, Vector3 endValue, float duration)
	{
		DOTween.To(() =>
		{
			return entryTransform.anchoredPosition3D;
		}, p =>
		{
			// Writes and requests a layout rebuild only when the position actually changed.
			if (p != entryTransform.anchoredPosition3D)
			{
				entryTransform.anchoredPosition3D = p;
				LayoutRebuilder.MarkLayoutForRebuild(LeaderboardContent);
			}
		}, endValue, duration).SetEase(entryEasing);
	}

	/// <summary>
	/// Top sticky shows when the player row is above it in world space, bottom when below. Both
	/// stay hidden without a player row.
	/// </summary>
	protected void Update()
	{
		GameObjectUtils.SetActiveIfExists(TopSticky, showStickyPlayer && (PlayerElement != null && PlayerElement.transform.position.y > TopSticky.transform.position.y));
		GameObjectUtils.SetActiveIfExists(BottomSticky, showStickyPlayer && (PlayerElement != null && PlayerElement.transform.position.y < BottomSticky.transform.position.y));
	}
}
