/*
 * Builds one RaceBoostActionable per enabled boost template, ordered by order, with each stagger
 * delay growing by delayInterval: 0, 0.12, 0.24 and so on. It also logs one app view per template.
 * As a game session observer, it registers a suppressant that holds back reward notifications
 * while the session state is at or below Playing, and removes it on destroy.
 */
using System;
using System.Linq;
using com.torvinex.pangolin.config;
using UnityEngine;

namespace UI.HUD.RaceBoost
{
	public class RaceBoostPalette : MonoBehaviour, IGameSessionObserver
	{
		[SerializeField] private RaceBoostActionable boostPrefab;
		[SerializeField] private RectTransform boostsContainer;

		[SerializeField]
		private float delayInterval = 0.12f;
		
		private PlayerProfile player;
		private RaceBoostTemplate[] raceBoostTemplates;
		private Func<bool> areNotificationsSuppressed;
		private GameSessionModel gameSession;

		private void Awake()
		{
			if (!boostsContainer)
			{
				// Falls back to this object's own transform, cast to RectTransform.
				boostsContainer = (RectTransform)this.transform;
			}
		}

		private void Start()
		{
			Setup(App.Instance.Profile, GameConfigHandler.Instance.Data.RaceBoostTemplates.Where(r => r.enabled).OrderBy(r => r.order).ToArray());
		}

		void IGameSessionObserver.SetGameSession(GameSessionModel gameSession)
		{
			this.gameSession = gameSession;
			// The same delegate instance is reused, so the Contains check prevents duplicate
			// registration and the later Remove matches it.
			areNotificationsSuppressed = areNotificationsSuppressed ?? new Func<bool>(AreNotificationsSuppressed);
			if (!App.Instance.RewardHandler.NotificationSuppressants.Contains(areNotificationsSuppressed))
			{
				App.Instance.RewardHandler.NotificationSuppressants.Add(areNotificationsSuppressed);
			}
		}
		
		private void OnDestroy()
		{
			if (areNotificationsSuppressed != null)
			{
				App.Instance.RewardHandler.NotificationSuppressants.Remove(areNotificationsSuppressed);
			}
		}

		private bool AreNotificationsSuppressed()
		{
			// A null session never suppresses notifications.
			return gameSession != null && gameSession.State <= GameSessionModel.GameState.Playing;
		}
		
		public void Setup(PlayerProfile player, RaceBoostTemplate[] raceBoostTemplates)
		{
			this.player = player;
			this.raceBoostTemplates = raceBoostTemplates;
			
			Refresh();
		}

		private void Refresh()
		{
			// Old children are destroyed so a repeated Setup does not stack buttons.
			GameObjectUtils.DestroyChildren((Component)boostsContainer);
			float delay = 0;
			foreach (RaceBoostTemplate template in raceBoostTemplates)
			{
				RaceBoostActionable boostDisplay = Instantiate(boostPrefab, boostsContainer);
				boostDisplay.Setup(player, template, delay);
				delay += delayInterval;
				PangolinAnalytics.TrackAppView("boost_upsell_" + template.id);
			}
		}
	}
}
