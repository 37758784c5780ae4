/*
 * The in-race HUD, used only in the Playing state, shows the player's and the target's league
 * entries, a health or shield bar, cash, the score multiplier, event mission progress and a
 * holiday countdown. Init subscribes to session events, and OnDestroy removes the same listeners,
 * so the two lists must change together. OnActivated fills every display from the current session.
 * Update then refreshes the labels each frame, rewriting text only when a cached previous value
 * differs. The two spawn handlers switch what the health bar reads between the player vehicle and
 * a transformation.
 */
using System;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.utils;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui.holiday;
using pangolin.Utility;
using TorviNex.Linq;
using UnityEngine;
using UnityEngine.UI;
using TorviNex.Lang;

public class PlayingHUD : BaseHUD
{
    // Elements
    public LeaderboardPlayer Player;
    public LeaderboardPlayer Rival;
    public LeaderboardPlayer Boss;
    /// <summary>
    /// Set only by OnRivalChanged. While false, the Rival element is the one shown and updated;
    /// true moves all target updates to Boss.
    /// </summary>
    public bool IsTargetBoss { get; private set; }
    /// <summary>
    /// Every Set call for the current rival goes through this, so only one of Boss or Rival is
    /// written at a time.
    /// </summary>
    public LeaderboardPlayer ActiveTarget {
        get { return IsTargetBoss ? Boss : Rival; }
    }
    
    public GameObject HighScoreAchievedRoot;
    public ValueBar HealthBar;
    
    /// <summary>
    /// The holiday timer is visible only while the remaining seconds fall in [0,
    /// countdownStartSeconds). With 60, a holiday ending in 45 s shows the timer and one ending in
    /// 75 s hides it.
    /// </summary>
    [SerializeField]
    private float countdownStartSeconds = 60f;
    
    /// <summary>
    /// Assigned only in OnActivated when the holiday is running. Otherwise it keeps
    /// default(DateTime), the remaining seconds come out hugely negative, and the timer stays
    /// hidden.
    /// </summary>
    private DateTime holidayEnd;
    
    [SerializeField]
    private Text holidayEndingWarningText;
    
    [SerializeField]
    private HolidayTimer holidayTimer;
    
    public Text TransformTimer;
    public Text HighScoreAchievedLabel;
    
    [SerializeField]
    private Image cashIcon;
    public Text CashLabel;
    
    public Text MultiplierLabel;
    
    public Text PickupCurrencyLabel;
    public Color PickupCurrencyTrackerColor = Color.green;
    
    public Text PointsLabel;
    public Image EnemyImage;
    public PooledUIAnimSequence DodgeAlert;
    
    public CanvasGroup PauseOverlayGroup;

	public MissionDisplaySymbol MissionDisplaySymbol;

	public GameObject EventItem;

    /// <summary>
    /// Both caches start at their type's minimum, so the first Update writes the cash and event
    /// labels for any ordinary amount.
    /// </summary>
    private int prevSoftCurrency1 = int.MinValue;
    private long prevEventStat = long.MinValue;
    /// <summary>
    /// Starts at 0. The multiplier label is rewritten only when the current modifier differs from
    /// this value.
    /// </summary>
    private float PrevScoreModifier;
    /// <summary>
    /// Fetched once in Init. It decides whether EventItem is shown and whether Update writes the
    /// pickup progress label.
    /// </summary>
    private PlayerMissions.MissionEntry activeEventMission;

    private Camera mainCamera;
    
    /// <summary>
    /// Only the Playing state requires this HUD.
    /// </summary>
    public override bool IsRequiredState(GameSessionModel.GameState state) {
		return state == GameSessionModel.GameState.Playing;
    }
    
    public override void Init(GameSessionModel gameSession) {
        base.Init(gameSession);

        GameSession.RivalTracking.PlayerChanged.AddListener(OnPlayerChanged);
        GameSession.RivalTracking.RivalChanged.AddListener(OnRivalChanged);
        gameSession.ScoreTracking.NewHighScore.AddListener(OnNewHighScore);
        GameSession.OnPlayerSpawned.AddListener(onPlayerSpawned);
        GameSession.OnTransformationSpawned.AddListener(onTransformationSpawned);
        
        // The dodge listener is added only when mission progress is on. OnDestroy checks the same
        // setting, so adding and removing stay paired.
        if (GameSession.Settings.ProgressMissions) {
            GameSession.OnPlayerDodged.AddListener(handlePlayerDodgedForMission);
        }

        GameSession.WorldBuilderStrategy.OnZoneChanged.AddListener(onZoneChanged);
        activeEventMission = GameSession.GetActiveEventMission();
        
		// Cached for converting dodge positions in world space into HUD anchors.
		mainCamera = Camera.main;
		
        // EventItem is visible only when an event mission exists and its entry is not yet
        // complete.
        GameObjectUtils.SetActiveIfExists(EventItem, activeEventMission != null && !activeEventMission.Entry.Complete);
    }
    
    protected override void OnDestroy() {
        GameSession.RivalTracking.PlayerChanged.RemoveListener(OnPlayerChanged);
        GameSession.RivalTracking.RivalChanged.RemoveListener(OnRivalChanged);
        GameSession.ScoreTracking.NewHighScore.RemoveListener(OnNewHighScore);
        GameSession.OnPlayerSpawned.RemoveListener(onPlayerSpawned);
        GameSession.OnTransformationSpawned.RemoveListener(onTransformationSpawned);

        if (GameSession.Settings.ProgressMissions) {
            GameSession.OnPlayerDodged.RemoveListener(handlePlayerDodgedForMission);
        }
        
        GameSession.WorldBuilderStrategy.OnZoneChanged.RemoveListener(onZoneChanged);
    }
    
	private void handlePlayerDodgedForMission(GameSessionModel.DodgeTracker tracker)
	{
        // Only dodges whose stat the player's missions track produce an alert. If Pool is null or
        // TryGet returns nothing, the dodge goes unshown.
        if (!GameSession.Player.Missions.IsStatTracked(tracker.DodgedStat)) {
            return;
        }
        
        if (Pool != null)
        {
            var newObject = Pool.TryGet(DodgeAlert.gameObject);
            
            if (newObject != null)
            {
                var rectTransform = newObject.transform as RectTransform;
                
                if (rectTransform != null)
                {
                    // With worldPositionStays set to false, the pooled object keeps its local
                    // layout under the HUD. Its scale is then reset to one and it is placed at the
                    // dodge's screen anchor.
                    rectTransform.SetParent(transform, false);
                    rectTransform.localScale = Vector3.one;
                    rectTransform.anchoredPosition = RootUI.WorldToScreenAnchor(tracker.Position, mainCamera);
                }
            }
        }
	}
	
    private void onZoneChanged(ZoneTemplate zone, WorldBuilderStrategy.ZoneNotifyTypes notify) {
        if (zone != null && notify == WorldBuilderStrategy.ZoneNotifyTypes.Difficulty) {
            // The target level is the floor of vehicle level plus NextZoneTraveller. For example,
            // 3 + 1.5 gives 4, which matches a flagship enemy of level 4.2. If no enemy matches,
            // the labels keep their old values.
            var zoneTravellerInt = Mathf.FloorToInt(GameSession.ActiveVehicle.Template.level + GameSession.NextZoneTraveller);
            var flagship = GameSession.ActiveZoneFauna.Enemies.Find(s => Mathf.FloorToInt(s.level) == zoneTravellerInt && s.tierFlagship);

            if (flagship != null) {
                // The enemy's points are scaled by the current modifier and truncated to long. For
                // example, 150 × 1.5 gives 225.
                PointsLabel.text = ScoreTracker.GetCommaShortenedScore((long)(flagship.pointsValue * GameSession.PlayerVehicle.Buffs.ScoreModifier));
                EnemyImage.sprite = ResourceCache.Load<SpriteRenderer>(flagship.prefab).sprite;
            }
        }
    }

    // Events
    private void OnRivalChanged(RivalTracker tracker) {
        // A rival whose Clide is "BOSS" makes the boss the target. A null rival never does.
        IsTargetBoss = tracker.CurrentRival != null && tracker.CurrentRival.Clide == "BOSS";
        
        // The two poppers are toggled opposite each other, so only one target element is visible.
        Boss.Popper.gameObject.SetActive(IsTargetBoss);
        Rival.Popper.gameObject.SetActive(!IsTargetBoss);
        
        ActiveTarget.Set(tracker.CurrentRival, tracker.RivalScore, true, true, true);
    }
    
    private void OnNewHighScore() {
        GameObjectUtils.SetActiveIfExists(HighScoreAchievedRoot, true);
    }

    private void OnPlayerChanged(RivalTracker tracker) {
        Player.Set(tracker.PlayerLeagueEntry, tracker.PlayerScore, true, true, true);
    }
    
    public override void OnActivated() {
        var rivalTracker = GameSession.RivalTracking;

        if (cashIcon)
        {
            Sprite sprite = GameConfigHandler.Instance.GetResourceSprite(GameSession.Settings.SoftCurrencyResource);
            if (sprite)
            {
                cashIcon.sprite = sprite;
            }
        }

        // The player starts at score 0 on each activation, and the target shows the tracker's
        // current rival score.
        Player.Set(rivalTracker.PlayerLeagueEntry, 0, true, true, true);
        ActiveTarget.Set(rivalTracker.CurrentRival, rivalTracker.RivalScore, true, true, true);
        
        // The high score banner stays hidden until OnNewHighScore fires.
        HighScoreAchievedRoot.gameObject.SetActive(false);
        Boss.Popper.gameObject.SetActive(IsTargetBoss);
        Rival.Popper.gameObject.SetActive(!IsTargetBoss);
        
        // Called directly so the health bar binds to the current player vehicle even if no spawn
        // event arrives after activation.
        onPlayerSpawned(GameSession.PlayerVehicle);
        
        // Forces the flagship preview for the zone already active at activation.
        onZoneChanged(GameSession.ActiveZoneTemplate, WorldBuilderStrategy.ZoneNotifyTypes.Difficulty);
        
        RaceSettings settings = GameSession.Settings;
        
        if (holidayEndingWarningText && settings != null && settings.HolidayConfig != null)
        {
            holidayEndingWarningText.text = Lang.Tran(settings.HolidayConfig.flavour.holidayEndingWarning);
        }

        if (holidayTimer)
        {
            DateTime currentTime = GameSession.Player.Time.GetUtcNow();
            // With no settings the state is Unknown, so the timer stays hidden.
            HolidayState holidayState = settings != null ? GameSession.Player.Holidays.GetHolidayState(settings.HolidayConfig, currentTime) : HolidayState.Unknown;
            
            bool holidayIsRunning = holidayState == HolidayState.Running;
            
            if (holidayIsRunning)
            {
                holidayEnd = GameSession.Player.Holidays.LeaderboardGroupEndTime;
            }

            // The same window test that Update repeats each frame.
            double secondsRemaining = (holidayEnd - currentTime).TotalSeconds;
            
            holidayTimer.gameObject.SetActive(holidayIsRunning && secondsRemaining >= 0 && secondsRemaining < countdownStartSeconds);
        }
    }

    private void onTransformationSpawned(VehicleModel transformation) {
        // A permanent transformation reports its health. Any other reports its remaining Duration
        // over the template duration: 3 of 10 seconds gives 0.3.
        HealthBar.SetValueGetter(() => {
			if (transformation.Template.permanent) {
				return transformation.Health.HealthPercentage;
			}
			
			return transformation.Duration / transformation.Template.duration;
		});
        // Gradient 0 is the same value the player bar uses when it has no shield.
        HealthBar.SetGradientSetter(() => 0);
        
        // While transformed, the bar is hidden and the countdown text takes its place.
        HealthBar.gameObject.SetActive(false);
        TransformTimer.gameObject.SetActive(true);
    }

    private void onPlayerSpawned(VehicleModel vehicle) {
        HealthBar.SetValueGetter(() => {
			// Shield takes precedence while above zero. With shield 0.4 and health 0.9, the bar
			// shows 0.4 with gradient 1.
			return vehicle.Health.ShieldPercentage > 0
				? vehicle.Health.ShieldPercentage
				: vehicle.Health.HealthPercentage;
		});
	
        HealthBar.SetGradientSetter(() => vehicle.Health.ShieldPercentage > 0 ? 1 : 0);
        HealthBar.gameObject.SetActive(true);
        
        TransformTimer.gameObject.SetActive(false);
    }
    
    protected override void Update()
    {
        base.Update();

        if (GameSession.TransformationVehicle != null) {
            // The remaining transformation time is formatted to two decimals, so 3.456 shows as
            // "3.46".
            TransformTimer.text = Lang.Tran("second", "second", GameSession.TransformationVehicle.Duration.ToString("0.00"));
        }
        
        if (holidayTimer && GameSession.Settings != null && GameSession.Settings.HolidayConfig != null)
        {
            DateTime currentTime = GameSession.Player.Time.GetUtcNow();
            double secondsRemaining = (holidayEnd - currentTime).TotalSeconds;
            // Re-evaluated every frame so the timer appears when the countdown enters the window
            // and disappears when the holiday stops running.
            HolidayState holidayState = GameSession.Player.Holidays.GetHolidayState(GameSession.Settings.HolidayConfig, currentTime);
            
            bool showHolidayTimer = holidayState == HolidayState.Running && secondsRemaining >= 0 && secondsRemaining < countdownStartSeconds;
            
            // SetActive is called only when the visibility actually changes.
            if (holidayTimer.gameObject.activeSelf != showHolidayTimer)
            {
                holidayTimer.gameObject.SetActive(showHolidayTimer);
            }
        }
        // soft currency for race
        int curSoftCurrency1 = GameSession.SessionResources.Get(GameSession.Settings.SoftCurrencyResource);
        // The label is rewritten only when the session amount changes. A missing CashLabel still
        // updates the cache.
        if (curSoftCurrency1 != prevSoftCurrency1) {
            if (CashLabel) {
                CashLabel.text = StringUtils.AddCommasToNumber(curSoftCurrency1);
            }
            
            prevSoftCurrency1 = curSoftCurrency1;
        }

        // score multiplier
        float curScoreModifier = GameSession.PlayerVehicle.Buffs.ScoreModifier;
        if (curScoreModifier != PrevScoreModifier) {
            // One decimal place, so a modifier of 1.5 shows as "1.5".
            MultiplierLabel.text = string.Format("{0:0.0}", curScoreModifier);
            PrevScoreModifier = curScoreModifier;
        }

        // event
        if (PickupCurrencyLabel.IsActive() && activeEventMission != null) {
            var statEvent = GameSession.Player.Stats.Get(activeEventMission.Template.Stat, StatScopeType.Lifetime);
            
            if (statEvent != prevEventStat) {
                PickupCurrencyLabel.text = string.Format(Lang.Tran("mission-progress-of-total", "<color=#{0}>{1}</color>/{2}"),
                    UnityStringUtils.GetHexFromColor(PickupCurrencyTrackerColor),
                    activeEventMission.Template.GetAmountAsText(activeEventMission.Entry.Current - activeEventMission.Entry.Start),
                    activeEventMission.Template.GetAmountAsText()
                );
                prevEventStat = statEvent;
            }
        }

        RivalTracker rivalTracker = GameSession.RivalTracking;
        // Refreshed every frame with different flags from the event handlers, which pass true for
        // all three.
        Player.Set(rivalTracker.PlayerLeagueEntry, rivalTracker.PlayerScore, false, false, true);

        // While rivals are available, or the rival is not the player's own entry, the target shows
        // the gap. For example, 5000 − 3200 gives 1800. Otherwise it shows the raw rival score.
        if (rivalTracker.RivalsAvailable || rivalTracker.CurrentRival != rivalTracker.PlayerLeagueEntry) {
            ActiveTarget.Set(rivalTracker.CurrentRival, rivalTracker.RivalScore - rivalTracker.PlayerScore, false, false, true);
        }
        else {
            ActiveTarget.Set(rivalTracker.CurrentRival, rivalTracker.RivalScore, false, false, true);
        }

        // check if race is paused
        PlayerInputController inputController = GameSession.InputController as PlayerInputController;
        if (inputController != null && inputController.UserPause)
        {
			// While the user has paused, the mission symbol's progress is refreshed every frame.
			if (this.MissionDisplaySymbol != null) {
                this.MissionDisplaySymbol.MissionObject.RefreshProgress();
			}
        }

        // Alpha is 1 − timeScale: a time scale of 0 shows the overlay fully, 1 hides it, and 0.5
        // shows it at half.
        PauseOverlayGroup.alpha = 1 - Time.timeScale;
    }
}
