/*
 * Shows the global leaderboard as a sliding window of rows inside a ScrollRect. It fetches pages
 * from the shared GlobalLeaderboardModel as the user scrolls and releases rows that drift far out
 * of view. On each frame with no fetch running, Update chooses to fill below, fill above or prune
 * an end; the fill coroutines fetch a range, read it back from the model and place the rows by
 * hand. The window covers global indices from topIndex up to bottomIndex. Pinned top and bottom
 * copies of the player's own row appear when that row lies beyond that edge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.listing;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.util;
using com.torvinex.utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SO = UnityEngine.SerializeField;

namespace com.torvinex.pangolin.ui
{
	public class GlobalLeaderboardWidget : MonoBehaviour
	{
		[SO] private LeaderboardElement LeaderboardBossElement ;
		[SO] private ScrollRect scrollRect;
		[SO] private RectTransform leaderboardContent;
		[SO] private LeaderboardElement elementPrefab;
		/// <summary>
		/// Rows for the listed ranks are instantiated from these prefabs instead of being taken
		/// from the pool; the first entry with a matching rank and a set prefab wins.
		/// </summary>
		[SO] private SpecialElementPrefab[] specialElementPrefabs ;
		[SO] private LeaderboardElement myElementTop;
		[SO] private LeaderboardElement myElementBottom;
		[SO] private GameObject loadingIndicator;
		[SO] private GameObject offlineIndicator;
		/// <summary>
		/// Number of rows requested per fetch, and also the number of pooled rows created in Awake.
		/// </summary>
		private int fetchPageSize = 25;
		/// <summary>
		/// Measured in scroll-view heights: rows are fetched while the outermost row is within this
		/// many heights of the view.
		/// </summary>
		[SO] private float pagesAheadLoadThreshold = 2;
		/// <summary>
		/// Also measured in scroll-view heights: an end row further away than this is released.
		/// With the defaults of 2 and 3, the one-height gap keeps a row near the edge from being
		/// fetched and released in turn.
		/// </summary>
		[SO] private float pagesBehindUnloadThreshold = 3;
		/// <summary>
		/// Seconds of stagger between consecutive ranks in the car animation phase.
		/// </summary>
		[SO] private float carShowDelay = 0.16f;

		/// <summary>
		/// Loaded rows in rank order; entries[0] is at global index topIndex.
		/// </summary>
		[SO] private List<LeaderboardElement> entries;
		private int topIndex;
		/// <summary>
		/// Set while a fill or refresh coroutine runs, so Update starts no new fetch or prune
		/// meanwhile.
		/// </summary>
		private bool isFetching;
		private GameObjectPool pool;
		/// <summary>
		/// Row that currently shows the player's own entry, or null when that row is not loaded.
		/// </summary>
		private LeaderboardElement myElementInLeaderboard;

		GlobalLeaderboardModel model;
		/// <summary>
		/// One past the last loaded global index, which also equals the one-based rank of the last
		/// loaded row.
		/// </summary>
		private int bottomIndex => this.topIndex + this.entries.Count;

		/// <summary>
		/// Time the widget was last enabled; the car animations are phased from it.
		/// </summary>
		private float showTime;

		void Awake ()
		{
			// These bus listeners are registered together with this GameObject, while the network
			// listener is paired in OnEnable and OnDisable.
			App.Instance.Bus.AddListener<PlayerDetailsChangedEvent>(this.OnProfileDetailsChanged, this.gameObject);
			App.Instance.Bus.AddListener<GlobalLeaderboardEntryUpdated>(this.HandleEntryUpdated, this.gameObject);
			App.Instance.Bus.AddListener<GlobalLeaderboardMyPositionChanged>(this.HandleMyPositionChanged, this.gameObject);

			if ( ! this.pool) {
				// The pool is created only once and is prefilled with one page's worth of rows.
				this.pool = this.gameObject.AddMissingComponent<GameObjectPool>();
				this.pool.SleptContainer.transform.localScale = Vector3.one;
				this.pool.PrePool(elementPrefab.gameObject, fetchPageSize);
				pool.ReparentInPool = false;
			}

			this.myElementTop.SetActiveIfExists(false);
			this.myElementBottom.SetActiveIfExists(false);

			this.model = App.Instance.GlobalLeaderboard;

			this.UpdateNetworkStatusDisplay();
		}

		private void OnEnable ()
		{
			this.showTime = Time.time;

			this.UpdateNetworkStatusDisplay();

			App.Instance.Bus.AddListener<NetworkStateChange> (this.HandleNetworkStateChange);

			GlobalLeaderboardModel model = App.Instance.GlobalLeaderboard;
			// Rows already on screen are refreshed only when the model says its cache should
			// expire; with no rows, Update's normal fill loads fresh data.
			if ((model.ShouldExpireCache()) && this.entries.Count > 0) {
				model.ClearCache();
				this.StartCoroutine(this.RefreshAll());
			}
		}

		private void OnDisable ()
		{
			App.Instance.Bus.RemoveListener<NetworkStateChange> (this.HandleNetworkStateChange);
			// Clears the flag so Update can start fetching again after the widget is re-enabled.
			this.isFetching = false;
		}

		private void HandleNetworkStateChange (NetworkStateChange change)
		{
			this.UpdateNetworkStatusDisplay();
		}

		private IEnumerator RefreshAll ()
		{
			this.isFetching = true;

			NetworkManager network = App.Instance.Network;
			// Makes up to three connection attempts with timeouts of 1, 2 and 3, and stops early
			// once connected.
			for (var timeout = 1.0f; network.State != NetworkManager.NetworkState.Connected && timeout <= 3.0f; timeout += 1.0f) {
				yield return network.TryConnectNow(timeout);

				// Unity's overloaded bool is false once the widget is destroyed, so the coroutine
				// stops instead of touching a destroyed object.
				if ( ! this)
					yield break;
			}

			if (network.State == NetworkManager.NetworkState.Connected) {
				// Refetches the whole loaded window into the model.
				yield return App.Instance.CoroutineRunner.StartProfiledCoroutine ("GlobalLeaderboard OnEnable refresh", this.model.FetchRange(this.topIndex, this.entries.Count));

				if ( ! this)
					yield break;
			}

			this.isFetching = false;
		}

		private void UpdateNetworkStatusDisplay ()
		{
			// The indicators matter only while the list is empty: offline when disconnected,
			// loading otherwise.
			bool hasEntries = this.entries.Any();
			bool isOffline = App.Instance.Network.State == NetworkManager.NetworkState.Disconnected;

			this.offlineIndicator.SetActiveIfExists(!hasEntries && isOffline);
			this.loadingIndicator.SetActiveIfExists(!hasEntries && !isOffline);
		}

		private void HandleEntryUpdated (GlobalLeaderboardEntryUpdated update)
		{
			// Example: topIndex 20 and globalIndex 23 map to entries[3], shown as rank 24; updates
			// outside the loaded window are dropped.
			int index = update.globalIndex - this.topIndex;

			if (index >= 0 && index < this.entries.Count) {
				LeaderboardElement element = this.entries[index];
				element.Set(update.globalIndex+1, update.entry);
			}
		}
		private void OnProfileDetailsChanged(PlayerDetailsChangedEvent profile)
		{
			this.SetupMyElements(App.Instance.GlobalLeaderboard);
		}

		private void HandleMyPositionChanged (GlobalLeaderboardMyPositionChanged myPosition)
		{
			this.SetupMyElements(App.Instance.GlobalLeaderboard);
		}

		private void RefreshLeaderUI(LeagueRoomEntryTO leader)
		{
			LeaderboardBossElement.SetForTopPlayer(leader.Score, LeaderboardUtil.GetName(leader), leader.PlayerInfo.ProfileImage);
		}
		
		private IEnumerator FillBelow ()
		{
			this.isFetching = true;

			// Each pass fetches a page and then adds its rows one at a time, rechecking
			// ShouldFillBelow after each row so filling can stop partway through a page.
			while (this.ShouldFillBelow()) {
				if (this.fetchPageSize <= 0) break;
				yield return App.Instance.CoroutineRunner.StartProfiledCoroutine ("GlobalLeaderboard FillBelow", this.model.FetchRange(this.bottomIndex, this.fetchPageSize));

				if ( ! this)
					yield break;

				string myClide = App.Instance.Profile.GetServerOrLocalClide();

				List<LeagueRoomEntryTO> newEntries = this.model.GetRange(this.bottomIndex, this.fetchPageSize);
				if (newEntries != null && newEntries.Count > 0) {
					foreach (LeagueRoomEntryTO newEntry in newEntries) {
						// bottomIndex + 1 is the one-based rank the new row will take, and it is
						// used to pick a special prefab.
						LeaderboardElement item = this.SpawnLeaderboardElement (this.bottomIndex + 1);
						RectTransform itemTransform = (RectTransform)item.transform;
						// NOTE: workaround Unity layout rebuild issue, where newly instantiated layout group children
						// aren't fully initialized and then move when layout rebuilds.
						itemTransform.sizeDelta = new Vector2(0, itemTransform.sizeDelta.y);

						// Rows are stacked by hand: the new row goes one previous-row height below
						// the last row, and the content grows to reach its bottom edge. Example: a
						// previous row at y -200 and 100 high puts the new row at -300 and the
						// content height at 400.
						LeaderboardElement previousLastItem = entries.LastOrDefault();
						if (previousLastItem != null) {
							RectTransform previousLastItemTransform = (RectTransform)previousLastItem.transform;
							itemTransform.anchoredPosition = previousLastItemTransform.anchoredPosition - new Vector2(0, previousLastItemTransform.rect.height);
							this.leaderboardContent.sizeDelta = new Vector2(this.leaderboardContent.sizeDelta.x, -itemTransform.anchoredPosition.y + itemTransform.rect.height);
						} else {
							// The first row sits at the top of the content.
							itemTransform.anchoredPosition = new Vector2(itemTransform.anchoredPosition.x, 0);
						}

						this.entries.Add (item);
						this.UpdateNetworkStatusDisplay();

						// After Add, bottomIndex equals this row's one-based rank.
						item.Set (this.bottomIndex, newEntry);

						if (newEntry.Clide == myClide) {
							this.myElementInLeaderboard = item;
						}

						// The rank-one row also feeds the separate leader display.
						if (item.RankNumber == 1) {
							this.RefreshLeaderUI(newEntry);
						}

						// show animation on car items
						yield return item.LoadVehicleDisplay ();

						this.StartAnimationOnItem(item, this.bottomIndex);

						if ( ! this.ShouldFillBelow()) {
							break;
						}
					}

					this.loadingIndicator.SetActiveIfExists(false);
				} else {
					// no more elements
					break;
				}
			}

			// The own-row pins are refreshed once per fill, after myElementInLeaderboard may have
			// been set.
			this.SetupMyElements(this.model);

			this.isFetching = false;
		}

		private IEnumerator FillAbove ()
		{
			this.isFetching = true;

			string myClide = App.Instance.Profile.GetServerOrLocalClide();

			while (this.ShouldFillAbove()) {
				// Never fetches past index 0: with topIndex 10 and a page size of 25, only 10 rows
				// are requested, starting at 0.
				int fetchCount = Mathf.Min (this.topIndex, this.fetchPageSize);
				if (fetchCount <= 0) {
					break;
				}

				int newTopIndex = this.topIndex - fetchCount;

				yield return App.Instance.CoroutineRunner.StartProfiledCoroutine("GlobalLeaderboard FillAbove", this.model.FetchRange(newTopIndex, fetchCount));

				if ( ! this)
					yield break;

				List<LeagueRoomEntryTO> newEntries = this.model.GetRange (newTopIndex, fetchCount);
				if (newEntries != null && newEntries.Count > 0) {
					// Walks the fetched page backwards, so that inserting each row at the front
					// keeps rank order.
					for (int entryIndex = newEntries.Count - 1; entryIndex >= 0; --entryIndex) {
						LeagueRoomEntryTO newEntry = newEntries [entryIndex];
						LeaderboardElement item = this.SpawnLeaderboardElement (this.topIndex);
						RectTransform itemTransform = (RectTransform)item.transform;
						itemTransform.SetParent(this.leaderboardContent.transform, false);
						// NOTE: workaround Unity layout rebuild issue, where newly instantiated layout group children
						// aren't fully initialized and then move when layout rebuilds.
						itemTransform.sizeDelta = new Vector2(0, itemTransform.sizeDelta.y);

						LeaderboardElement previousFirstItem = this.entries.FirstOrDefault();
						if (previousFirstItem != null) {
							RectTransform previousFirstItemTransform = (RectTransform)previousFirstItem.transform;
							// Each new row goes one own-height above the current first row; the
							// content size is not changed here.
							itemTransform.anchoredPosition = previousFirstItemTransform.anchoredPosition + new Vector2(0, itemTransform.rect.height);
						}

						// Before the decrement, topIndex is the one-based rank of the new row, and
						// the decrement turns it into that row's zero-based index; e.g. 30 becomes
						// 29.
						int index = this.topIndex;
						item.Set (index, newEntry);
						this.UpdateNetworkStatusDisplay();
						this.topIndex--;

						this.entries.Insert (0, item);

						if (newEntry.Clide == myClide) {
							this.myElementInLeaderboard = item;
						}

						// show animation on car items
						yield return item.LoadVehicleDisplay ();

						this.StartAnimationOnItem(item, index);

						if ( ! this.ShouldFillAbove()) {
							break;
						}
					}
				} else {
					// no more elements
					break;
				}
			}

			this.isFetching = false;
		}

		private void StartAnimationOnItem(LeaderboardElement item, int index)
		{
			// Phases each car animation by rank so that rows run in a wave. Example: duration 2,
			// index 5, delay 0.16 and 0.3 seconds since enabling give an offset of 0.5 and a jump
			// to 1.5.
			Sequence seq = item.StartVehicleDisplayAnimation();
			if (seq != null) {
				float duration = seq.Duration();
				float timeSinceShow = Time.time - this.showTime;
				float timeOffset = index * this.carShowDelay - timeSinceShow;
				float jumpTime = duration - timeOffset % duration;
				seq.Goto(jumpTime, true);
			}
		}

		private LeaderboardElement SpawnLeaderboardElement(int rank)
		{
			LeaderboardElement prefab = null;
			for (int i = 0; i < specialElementPrefabs.Length; i++) {
				if (specialElementPrefabs[i].rank == rank && specialElementPrefabs[i].elementPrefab) {
					prefab = specialElementPrefabs[i].elementPrefab;
					break;
				}
			}

			LeaderboardElement element = null;
			if (prefab != null) {
				// Special rows are new instances rather than pooled ones.
				element = Instantiate<LeaderboardElement>(prefab, this.leaderboardContent.transform);
			}

			if (element == null) {
				element = this.pool.TryGetC<LeaderboardElement> (this.elementPrefab, this.leaderboardContent.transform);
			}

			return element;
		}

		private void SetupMyElements (GlobalLeaderboardModel model)
		{
			// Fills all three copies of the player's row with the same entry and position, then
			// recomputes which pins show.
			int? myPos = model.GetMyPosition ();
			if (myPos.HasValue) {
				LeagueRoomEntryTO myServerEntry = App.Instance.GlobalLeaderboard.GetOrCreateMyEntry ();

				if (this.myElementBottom)
					this.myElementBottom.Set (myPos.Value, myServerEntry);

				if (this.myElementTop)
					this.myElementTop.Set (myPos.Value, myServerEntry);

				if (this.myElementInLeaderboard)
					this.myElementInLeaderboard.Set (myPos.Value, myServerEntry);
			}

			this.UpdateMyElementVisibility ();
		}

		private void UpdateMyElementVisibility ()
		{
			// Both pins must exist; without them nothing is shown or hidden.
			if (!this.myElementBottom || !this.myElementTop)
				return;

			GlobalLeaderboardModel model = App.Instance.GlobalLeaderboard;

			int? myPosition = model.GetMyPosition ();
			// Pins show only when the model has a position for the player and AmIABlackWidow
			// returns true.
			bool shouldBeVisible = myPosition.HasValue && model.AmIABlackWidow ();

			// Pooled rows are reused for other entries, so the cached own row is dropped once its
			// Clide no longer matches the player's.
			if (this.myElementInLeaderboard != null && this.myElementInLeaderboard.Clide != App.Instance.Profile.GetServerOrLocalClide()) {
				this.myElementInLeaderboard = null;
			}

			// Animations on individual cars use their local transform.
			// So it makes much more sense to show the bottom/top containers based on the local
			// car transform and not the container.
			this.myElementBottom.gameObject.SetActive (shouldBeVisible &&
			(this.myElementInLeaderboard != null
				? this.myElementInLeaderboard.transform.position.y < this.myElementBottom.transform.position.y
				: this.myElementBottom.RankNumber >= this.bottomIndex + 1));
			// The bottom pin above shows when the own row is below it, or, if that row is not
			// loaded, when its rank is past the last loaded rank. The top pin mirrors this; e.g.
			// rank 5 with topIndex 10 shows it.
			this.myElementTop.gameObject.SetActive (shouldBeVisible &&
			(this.myElementInLeaderboard != null
				? this.myElementInLeaderboard.transform.position.y > this.myElementTop.transform.position.y
				: this.myElementTop.RankNumber < this.topIndex + 1));
		}

		private bool ShouldFillAbove ()
		{
			// Needs loaded rows and content moving down (negative y velocity), which brings higher
			// ranks into view.
			bool shouldFillAbove = this.entries.Count > 0 && this.scrollRect.velocity.y < 0;
			if (shouldFillAbove) {

				LeaderboardElement firstElement = this.entries.First ();
				// Stops at rank one, since nothing exists above it.
				if (firstElement.RankNumber <= 1) {
					return false;
				}

				Vector3 topPosInScrollSpace = this.GetTopElementPosition ();
				float scrollRectHeight = this.GetScrollRectHeight ();
				float loadThreshold = scrollRectHeight * this.pagesAheadLoadThreshold;
				// The top row's y in scroll-rect space is compared with a multiple of the view
				// height; e.g. height 800 and a threshold of 2 keep filling while it is below
				// 1600.
				shouldFillAbove = topPosInScrollSpace.y < loadThreshold;
			}
			return shouldFillAbove;
		}

		private bool ShouldFillBelow ()
		{
			// An empty list always asks for rows, which starts the first load.
			if (this.entries.Count == 0) {
				return true;
			}

			bool shouldFillBelow = this.scrollRect.velocity.y >= 0;
			if (shouldFillBelow) {

				LeaderboardElement lastElement = this.entries.Last ();
				// Also stops at the configured size of the top leaderboard.
				if (lastElement.RankNumber >= GameConfigHandler.Instance.Data.GlobalConfig.TopLeaderboardConstants.Size) {
					return false;
				}

				Vector3 bottomPosInScrollSpace = this.GetBottomElementPosition ();
				float scrollRectHeight = this.GetScrollRectHeight ();
				float loadThreshold = -scrollRectHeight * this.pagesAheadLoadThreshold;
				// Mirrors the top check: filling continues while the last row is above -height
				// times the load threshold, e.g. above -1600.
				shouldFillBelow = bottomPosInScrollSpace.y > loadThreshold;
			}
			return shouldFillBelow;
		}

		private bool ShouldPruneAbove ()
		{
			if (this.entries.Count == 0) {
				return false;
			}

			// Pruning happens only at the end the content is moving away from; here that is the
			// top, while the content moves up.
			bool shouldPruneAbove = this.scrollRect.velocity.y > 0;
			if (shouldPruneAbove) {
				float scrollRectHeight = this.GetScrollRectHeight ();
				Vector3 topPosInScrollSpace = this.GetTopElementPosition ();
				float pruneThreshold = scrollRectHeight * this.pagesBehindUnloadThreshold;
				shouldPruneAbove = this.entries.Count > 0 && topPosInScrollSpace.y > pruneThreshold;
			}
			return shouldPruneAbove;
		}

		private bool ShouldPruneBelow ()
		{
			if (this.entries.Count == 0) {
				return false;
			}

			bool shouldPruneBelow = this.scrollRect.velocity.y < 0;
			if (shouldPruneBelow) {
				Vector3 bottomPosInScrollSpace = this.GetBottomElementPosition ();
				float scrollRectHeight = this.GetScrollRectHeight ();
				float pruneThreshold = -scrollRectHeight * this.pagesBehindUnloadThreshold;
				// Mirrors the top check: the last row is released once it lies more than the
				// unload threshold in heights below the view.
				shouldPruneBelow = this.entries.Count > 0 && bottomPosInScrollSpace.y < pruneThreshold;
			}
			return shouldPruneBelow;
		}

		private float GetScrollRectHeight ()
		{
			return ((RectTransform)scrollRect.transform).rect.height;
		}

		private Vector3 GetTopElementPosition ()
		{
			// Positions are read in the scroll rect's local space so that the thresholds can be
			// given in view heights.
			return this.scrollRect.transform.InverseTransformPoint (this.entries.First ().transform.position);
		}

		private Vector3 GetBottomElementPosition ()
		{
			return this.scrollRect.transform.InverseTransformPoint (this.entries.Last ().transform.position);
		}

		private Rect GetScrollRect ()
		{
			RectTransform scrollRectTransform = (RectTransform)this.scrollRect.transform;
			Rect scrollRect = scrollRectTransform.rect;
			// Shifts the local rect by the anchored position; only the gizmos use it.
			scrollRect.center += scrollRectTransform.anchoredPosition;
			return scrollRect;
		}

		void Update ()
		{
			// The two fill conditions need opposite velocity signs on a non-empty list, and an
			// empty list only fills below, so at most one fill starts per frame.
			if ( ! this.isFetching) {
				if (App.Instance.Network.State == NetworkManager.NetworkState.Connected) {
					if (this.ShouldFillBelow ()) {
						this.StartCoroutine (this.FillBelow ());
					}

					if (this.ShouldFillAbove ()) {
						this.StartCoroutine (this.FillAbove ());
					}

					if (this.ShouldPruneAbove ()) {
						this.PruneEntryAtIndex (0);
						// Dropping the first row moves the window start down by one, which keeps
						// global indices aligned with entries.
						this.topIndex++;
					}

					if (this.ShouldPruneBelow ()) {
						this.PruneEntryAtIndex (this.entries.Count - 1);
					}
				} else if (this.IsScrollMoving()) {
					// Scrolling while not connected empties the list.
					this.ShowNetworkOfflineMessage();
				}
			}

			this.UpdateMyElementVisibility ();
		}

		private void ShowNetworkOfflineMessage()
		{
			// Clear current entries; the list fills again from the top, without the released own row.
			this.entries.Clear();
			this.ClearAllItems();
			this.topIndex = 0;
			this.myElementInLeaderboard = null;
			// With the list empty, this shows the offline or the loading indicator, depending on
			// the network state.
			this.UpdateNetworkStatusDisplay();
		}

		private void PruneEntryAtIndex (int index)
		{
			LeaderboardElement element = this.entries [index];
			// Clears the own-row reference whether the row matches by Clide or by identity, so the
			// pins fall back to rank comparisons.
			if (element.Clide == App.Instance.Profile.GetServerOrLocalClide() || element == this.myElementInLeaderboard) {
				this.myElementInLeaderboard = null;
			}

			this.entries.RemoveAt (index);
			element.gameObject.Release ();
		}

		private void ClearAllItems ()
		{
			PooledGameObject[] pooledItems = this.leaderboardContent.GetComponentsInChildren<PooledGameObject>();
			foreach (PooledGameObject pooledItem in pooledItems) {
				pooledItem.Release();
			}
		}

		private bool IsScrollMoving()
		{
			return scrollRect.velocity.y != 0;
		}

		private void OnDrawGizmos ()
		{
			// Magenta marks the first and last rows, cyan the release thresholds and yellow the
			// load thresholds; the darker line of each pair is the lower one.
			Rect scrollRect = this.GetScrollRect ();

			if (entries.Count > 0) {
				Vector3 topPosInScrollSpace = this.GetTopElementPosition ();
				Vector3 bottomPosInScrollSpace = this.GetBottomElementPosition ();

				Gizmos.color = Color.magenta;
				this.DrawLine (new Vector3 (-scrollRect.width, topPosInScrollSpace.y, 0), new Vector3 (scrollRect.width, topPosInScrollSpace.y, 0));
				DarkenGizmosColor ();
				this.DrawLine (new Vector3 (-scrollRect.width, bottomPosInScrollSpace.y, 0), new Vector3 (scrollRect.width, bottomPosInScrollSpace.y, 0));

			}

			Gizmos.color = Color.cyan;
			this.DrawLine (new Vector3 (-scrollRect.width, this.GetScrollRectHeight () * this.pagesBehindUnloadThreshold, 0), new Vector3 (scrollRect.width, this.GetScrollRectHeight () * this.pagesBehindUnloadThreshold, 0));
			DarkenGizmosColor ();
			this.DrawLine (new Vector3 (-scrollRect.width, -this.GetScrollRectHeight () * this.pagesBehindUnloadThreshold, 0), new Vector3 (scrollRect.width, -this.GetScrollRectHeight () * this.pagesBehindUnloadThreshold, 0));

			Gizmos.color = Color.yellow;
			this.DrawLine (new Vector3 (-scrollRect.width, this.GetScrollRectHeight () * this.pagesAheadLoadThreshold, 0), new Vector3 (scrollRect.width, this.GetScrollRectHeight () * this.pagesAheadLoadThreshold, 0));
			DarkenGizmosColor ();
			this.DrawLine (new Vector3 (-scrollRect.width, -this.GetScrollRectHeight () * this.pagesAheadLoadThreshold, 0), new Vector3 (scrollRect.width, -this.GetScrollRectHeight () * this.pagesAheadLoadThreshold, 0));
		}

		private static void DarkenGizmosColor ()
		{
			Color darkerColor = Gizmos.color;
			// Alpha is left unchanged.
			darkerColor.r *= 0.5f;
			darkerColor.g *= 0.5f;
			darkerColor.b *= 0.5f;
			Gizmos.color = darkerColor;
		}

		private void DrawLine (Vector3 p0, Vector3 p1)
		{
			// The points are given in this widget's local space and turned into world space for
			// Gizmos.
			p0 = this.transform.localToWorldMatrix.MultiplyPoint (p0);
			p1 = this.transform.localToWorldMatrix.MultiplyPoint (p1);
			Gizmos.DrawLine (p0, p1);
		}

		[Serializable]
		private class SpecialElementPrefab
		{
			[SO] internal LeaderboardElement elementPrefab;
			/// <summary>
			/// One-based rank that this prefab applies to.
			/// </summary>
			[SO] internal int rank = 1;
		}
	}
}
