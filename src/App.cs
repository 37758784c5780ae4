/*
 * Boots the game and then services it every frame, as a single persistent object. Awake claims the
 * static instance and collects the sibling App components. Start is a coroutine that shows the
 * splash, loops until the terms are accepted, then wires the shared event bus, coroutine runner,
 * profile utility, time source, ads, analytics, social platform and network. It then either
 * recovers the profile from the network or loads it from disk, and opens the main menu through
 * GotoMenuTask. Most steps after that branch dereference Profile, so they must stay after it.
 * Update and LateUpdate refresh profile timers, notifications and the offline overlay, and save a
 * dirty profile while no race runs; Restart tears everything down and reloads the startup scene.
 */
using Amazon;
using AU;
using com.torvinex.analytics;
using com.torvinex.eventbus;
using com.torvinex.eventbus.serialization;
using com.torvinex.logger;
using com.torvinex.logger.logstash;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.network;
using com.torvinex.pangolin.time;
using com.torvinex.pangolin.ui;
using com.torvinex.pangolin.ui.transitions;
using com.torvinex.pool;
using com.torvinex.servertime;
using com.torvinex.social;
using com.torvinex.unityui;
using TorviNex.Common;
using TorviNex.ApeSocial;
using TorviNex.ApeSocial.GplusImpl;
using TorviNex.CommonSms;
using TorviNex.Containers;
using TorviNex.CoronaInstall;
using TorviNex.Lang;
using TorviNex.Platform;
using TorviNex.Race;
using TorviNex.Race.Controllers;
using TorviNex.Session;
using TorviNex.SaFriends;
using TorviNex.SimpleLocking;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LogSetup = TorviNex.Logger.LogSetup;
using RaceSettings = com.torvinex.pangolin.RaceSettings;

/// <summary>
/// Awake fetches AppTutorial, AppHolidays, AppRace, AppConfigLoader and AppDeepLinks with
/// GetComponent, and later code uses them without null checks, so they must sit on the same
/// GameObject.
/// </summary>
public class App : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared only by Restart, so it is null before the first Awake and again
	/// after a restart until the next App wakes.
	/// </summary>
	public static App Instance => _instance;
    public AppTutorial Tutorial => tutorial;
    public AppHolidays Holidays => holidays;
    public AppDeepLinks DeepLinks => deepLinks;
    public RootUI RootUI { get; private set; }
    /// <summary>
    /// Built with the object, but Start only activates it once the coroutine runner exists, and
    /// immediately takes a pause lock that GotoMenuTask releases after the menu is up.
    /// </summary>
    public readonly SequenceRunner SequenceRunner = new SequenceRunner("Main");
	/// <summary>
	/// Shared with the profile utility, holidays, race, network and tutorial, which all receive
	/// this same instance in Start.
	/// </summary>
	public readonly EventBus Bus = new EventBus("Master");
	public PangolinUITransitions Transitions { get; private set; }
	public IPangolinCoroutineRunner CoroutineRunner { get; private set; }
	public RewardHandler RewardHandler { get; private set; }

    [HideInInspector]
    public PlayerProfileUtil ProfileUtil;

	/// <summary>
	/// Stays null until Start creates ProfileUtil and the profile is either loaded from disk or
	/// synced from the network.
	/// </summary>
	public PlayerProfile Profile
	{
		get
		{
			return this.ProfileUtil != null ? this.ProfileUtil.Profile : null;
		}
	}

    /// <summary>
    /// Static guard for callers that may run before startup finishes or after Restart has cleared
    /// the instance.
    /// </summary>
    public static bool HasProfile
    {
        get
        {
            return Instance != null
                && Instance.ProfileUtil != null
                && Instance.Profile != null;
        }
    }

	public Radio RadioManager { get; private set; }

	public Sound Sound { get; private set; }

	public com.torvinex.pangolin.network.NetworkManager Network { get; private set; }

	public IAds Ads { get; set; }

	/// <summary>
	/// Reads the AppRace component fetched in Awake; Update, LateUpdate and the connecting overlay
	/// use it to skip profile work and saving during a race.
	/// </summary>
	public bool IsGameActive
	{
		get
		{
			return this.race.GameRunner != null;
		}
	}

	public GameObject RadioView { get; private set; }

	public GameObject ResourcesView { get; private set; }

	public GameObject SocialOverlay { get; private set; }

    public string FakeGameConfigVersionForServer;
    public string FakeLangConfigVersionForServer;

    public const int MaxResolutionHeight = 1920;
	/// <summary>
	/// Written by CheckResolutionCap: it starts as Screen.dpi and is scaled down whenever the
	/// resolution is lowered.
	/// </summary>
	public static float DPI { get; private set; }

    public MelvaRa.SAStereo Stereo;

	#region Global leaderboard
	public GlobalLeaderboardModel GlobalLeaderboard;
	#endregion

	public RaceSettings RaceOverrides { get; set; }

	public SplashDialog SplashScreen { get; private set; }

	public BasicDialog ActiveMaintenanceModeDialog { get; private set; }



	public AppRace Race
	{
		get
		{
			return this.race;
		}
	}

	public GameRunner GameRunner
	{
		get
		{
			return this.race.GameRunner;
		}
	}



	public AppConfigLoader ConfigLoader
	{
		get
		{
			return this.configLoader;
		}
	}

	/// <summary>
	/// A second App destroys its own GameObject and returns, so the first instance and its
	/// components stay in charge; DontDestroyOnLoad keeps the survivor alive across LoadBlankScene,
	/// LoadRaceScene and other scene loads.
	/// </summary>
	protected void Awake()
	{
		if (_instance != null)
		{
			Debug.LogError("You already have an App object!");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		_instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);

		// Baseline for every duration sent in the "appstart" performance report at the end of
		// Start.
		this.awakeTime = Time.realtimeSinceStartup;

		this.tutorial = base.GetComponent<AppTutorial>();
		this.holidays = base.GetComponent<AppHolidays>();
		this.race = base.GetComponent<AppRace>();
		this.configLoader = base.GetComponent<AppConfigLoader>();
        this.deepLinks = base.GetComponent<AppDeepLinks>();
    }

	/// <summary>
	/// Caps the screen height at 1920 and keeps the aspect ratio. For 1440x2960, ratio = 0.4865 and
	/// newWidth = round(1920 * 0.4865) = 934, so the screen becomes 934x1920 fullscreen and DPI is
	/// multiplied by 934/1440 = 0.649. A height of exactly 1920 or less is left untouched.
	/// </summary>
	private static void CheckResolutionCap()
	{
		DPI = Screen.dpi;
		if (Screen.height > 1920)
		{
			int width = Screen.width;
			int height = Screen.height;
			// The float cast avoids integer division, which would give 0 for any portrait screen.
			float ratio = width / (float)height;
			int newHeight = 1920;
			int newWidth = Mathf.RoundToInt(1920f * ratio);
			float screenFactor = newWidth / (float)width;
			Screen.SetResolution(newWidth, newHeight, true);
			DPI *= screenFactor;
		}
	}

	/// <summary>
	/// Runs as a coroutine over many frames. The first yield defers all setup by one frame, and
	/// each later yield or wait keeps the frame loop responsive while dialogs, transitions and
	/// network sync complete.
	/// </summary>
	private IEnumerator Start()
	{
        Logger.LogCh("startup", "StartupTask starting");
        yield return null;

        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;

        this.splashStart = Time.realtimeSinceStartup;
        this.bannedFilePath = Application.persistentDataPath + "/extra.info";
        CheckResolutionCap();

        Screen.orientation = ScreenOrientation.Portrait;

        LogSetup.Init();

        // The RootUI component lives on a child of the instantiated prefab; OnDestroy later
        // destroys that prefab's root object.
        GameObject rootPrefab = Resources.Load("RootUI") as GameObject;
        this.RootUI = Instantiate(rootPrefab).GetComponentInChildren<RootUI>();
        this.Transitions = this.RootUI.GetComponent<PangolinUITransitions>();

        this.SplashScreen = this.RootUI.AddPrefabToLayer(Resources.Load<SplashDialog>("Transitions/Transition_Splash"), this.RootUI.OverlayLayer);

        // Waits one frame so the splash can begin, then waits until its intro transition stops;
        // the null check covers a splash that is already gone.
        yield return null;
        while (this.SplashScreen != null && this.SplashScreen.TransitionIn.IsPlaying())
        {
            yield return null;
        }

        this.splashFinish = Time.realtimeSinceStartup;
        // Refreshed here so the terms check below sees current values, and refreshed again once
        // the profile is loaded.
        PlayerPrefKeys.RefreshCaches();

        AppConfigLoader.StartupLoadConfig();

        // show accept dialog until they accept
        float termsAndConditionsStart = Time.realtimeSinceStartup;
        // Reopens the dialog every time it closes without acceptance, so startup cannot continue
        // until the preference reads true.
        while (!PlayerPrefKeys.TermsAcceptedValue)
        {
            var acceptDialog = this.RootUI.AddPrefabToLayer(
                Resources.Load<BaseDialog>("UIPrefabs/StartupTermsAcceptDialog"),
                this.RootUI.OverlayLayer
            );

            while (acceptDialog.IsAliveAndOpen() || acceptDialog.IsTransitioning)
            {
                yield return null;
            }

            // give the app time to process the click
            yield return null;
        }
        // The time spent on the terms dialog is subtracted from the timing metrics below, so user
        // reading time does not inflate startup figures.
        float termsAndConditionsEnd = Time.realtimeSinceStartup;
        float termsAndConditionsDuration = termsAndConditionsEnd - termsAndConditionsStart;

        if (AppConfig.APPSFLYERENABLED && DeviceSettings.AppsFlyerEnabled)
        {
            AppsFlyerUtils.Start();
        }

        // start up our coroutine host
        var coroutineGo = new GameObject("CoroutineRunner", typeof(PangolinCoroutineRunner));
        DontDestroyOnLoad(coroutineGo);

        this.CoroutineRunner = coroutineGo.GetComponent<PangolinCoroutineRunner>();

        this.GlobalLeaderboard = new GlobalLeaderboardModel(this.CoroutineRunner);

        this.SequenceRunner.Activate(this.CoroutineRunner);

        // Both locks are passed to GotoMainMenu, and GotoMenuTask releases them after the menu,
        // profile checks and persistent UIs are ready. Queued sequences and tutorial steps
        // therefore wait until startup completes.
        var sequenceRunnerPauseLock = this.SequenceRunner.PauseLock();
        var tutorialPauseLock = this.Tutorial.ActivatePaused(this.CoroutineRunner);

        // Creates the utility only; Profile stays null until LoadFromDisk or the network's initial
        // sync supplies it below.
        this.ProfileUtil = new PlayerProfileUtil(this.Bus);

        this.holidays.Init(this.Bus, this.CoroutineRunner);
        this.race.Init(this.Bus, this.CoroutineRunner);

        this.GlobalLeaderboard.SetupProfileUtilListeners();

        if (FeatureFlags.MonotonicClock)
        {
            ServerTime.Instance = new MonotonicServerTime();
        }
        else
        {
            ServerTime.Instance = new BasicServerTime();
        }

        // the registration timestamp could have been set from the account recovery
        // so don't reset it to the current date if it's been set
        if (DeviceSettings.RegistrationTimestamp <= 0)
        {
            DeviceSettings.RegistrationTimestamp = DateUtils.DateTimeToUnixMs(DateTime.UtcNow);
        }

        // The ads object always exists so Ads is never null, but it is only initialised when the
        // video ads flag is on.
        this.Ads = this.CreateVideoAds();
        if (FeatureFlags.VideoAds)
        {
            this.Ads.Init(this.CoroutineRunner);
        }

        Logger.InfoCh("startup", "StartupTask starting analytics");

        Analytics.ApplicationAnalytics = new PangolinApplicationAnalytics();

		PangolinAnalytics.Init();

        //Kinesis here can be enabled to send data directly to kinesis - use only for early versions of app and testing.
        if(DeviceSettings.KinesisFirehoseEnabled)
        {
            Analytics.AddLogger<KinesisFirehoseAnalyticsLogger, KinesisFirehoseAnalyticsLoggerSettings>(
                    new KinesisFirehoseAnalyticsLoggerSettings
                    {
                        AppId = "YOUR_KINESIS_APP_ID",
                        RegionEndpoint = RegionEndpoint.USEast1,
                        IdentityPoolId = "YOUR_COGNITO_IDENTITY_POOL_ID",
                        SendEventDispatchTimes = true,
                        implementation = KinesisFirehoseAnalyticsLoggerSettings.KinesisImplementation.Firehose
                    }, new PangolinObjectSchemaMapper());

            Amazon.UnityInitializer uniIiInitializer = FindObjectOfType<Amazon.UnityInitializer>();
            while (uniIiInitializer == null)
            {
                yield return null;
                uniIiInitializer = FindObjectOfType<Amazon.UnityInitializer>();
            }
            AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;
        }


		// The debug analytics logger is added only in debug builds or the editor.
		if (Debug.isDebugBuild || Application.isEditor)
		{
            Analytics.AddLogger<AnalyticsDebugLogger, AnalyticsDebugLogger.Settings>(new AnalyticsDebugLogger.Settings());
		}

		// Social setup finishes before the network manager is created.
		yield return InitSocial();

        // Goes through SetNetworkManager so the ban callback is attached to the new manager.
        SetNetworkManager(new com.torvinex.pangolin.network.NetworkManager(this.Bus));

        // On app launch, we try to recover the profile from network if
        // we either have no account (brand new game launch), or we are told to recover the account.
        bool devLogin = PlayerPrefs.HasKey(DevLoginPrefKey);
        // Cleared here; only SwapSplashForTransition sets it, and only on the recovery path. It is
        // released at the end of Start.
        startupTransitionLock = null;
        // Dev login closes the splash with no transition and forces a new login; recovery preloads
        // and shows the recovery transition, which stays up until the end of Start. In both cases
        // the network starts with no profile and the loop waits for the initial sync to supply
        // one.
        if (DeviceSettings.RecoverProfileFromNetwork.Value || devLogin)
        {
            if (devLogin)
            {
                yield return SwapSplashForTransition(null);
                Logger.InfoCh("startup", "StartupTask starting dev login");
                LoginPrefs.Start = LoginPrefs.StartMode.NewLogin;
            }
            else
            {
                // load the recovery transition asap so it can process until the transition is shown
                this.Transitions.EnsureRecoveryTransitionLoaded();
                yield return SwapSplashForTransition("Transitions/WipeTransition_accountrecover");
                Logger.InfoCh("startup", "Recovering profile from network");
            }

            // start network without profile
            this.Network.Start(this.CoroutineRunner);
            // wait until we've retrieved the profile
            while (!this.Network.HaveDoneInitialSync)
            {
                yield return null;
            }

            // Cleared after the sync so the next launch does not repeat the dev login, unless
            // SetDevLogin is called again.
            PlayerPrefs.DeleteKey(DevLoginPrefKey);
        } else {
            // only load if we don't recover data from the network
            this.ProfileUtil.LoadFromDisk();
        }

        Input.multiTouchEnabled = false;

		this.Sound = Sound.EnsureInitialized();

        // these can only be called after the profile is loaded
		PlayerPrefKeys.RefreshCaches();

        // iPhone uses the stereo instance and other platforms use the Radio prefab; both are
        // parented to this persistent object, and SpawnPersistentUIs makes the same platform
        // choice for its view.
        if (GetEffectiveRuntimePlatform() == RuntimePlatform.IPhonePlayer)
        {
            this.Stereo = MelvaRa.SAStereo.CreateInstance();
            this.Stereo.transform.SetParent(this.transform, false);
        }
        else
        {
            var prefab = Resources.Load<Radio>("Radio");
            this.RadioManager = Instantiate(prefab);
            this.RadioManager.transform.SetParent(this.transform, false);
        }

        PangolinAnalytics.StartSession();

        // From here on Profile is dereferenced without checks, which relies on one of the branches
        // above having produced a profile.
        Analytics.OnLoggedIn(this.Profile.LocalClide);
        GameConfigHandler configHandler = GameConfigHandler.Instance;
        // Removing before adding keeps a single subscription of the static handler, even when a
        // restarted App runs Start again against the same config handler.
        configHandler.ConfigChanged -= PangolinAnalytics.TrackConfigChange;
        configHandler.ConfigChanged += PangolinAnalytics.TrackConfigChange;

        PangolinAnalytics.TrackSessionStart();

		// On the disk path the network has not been started yet; on the network path it is already
		// running and is not started twice.
		if (this.Network.RunningCoroutine == null)
        {
		     Logger.InfoCh("startup", "StartupTask starting network");
		    // may not need to start network, if we started it above
		    this.Network.Start(this.CoroutineRunner);
		}

		this.Transitions.LoadTransitions(configHandler);

        this.RewardHandler = new RewardHandler();
        this.RewardHandler.Init(this);

        this.Tutorial.InitWithBus(this.Bus);

        PrecacheCommonResources();

		Logger.LogCh("startup", "StartupTask start mode = ", LoginPrefs.Start);
		// Only FromMenu and NewLogin open the main menu here, and only that call passes on the two
		// pause locks taken above.
		switch (LoginPrefs.Start)
		{
		case LoginPrefs.StartMode.FromMenu:
        case LoginPrefs.StartMode.NewLogin:
            GotoMainMenu(null, sequenceRunnerPauseLock, tutorialPauseLock);
            break;
        }

        // These checks queue their dialogs through BasicDialog sequences, so they appear after the
        // menu opens rather than on top of startup.
        this.CheckForDeviceSupport();
        this.CheckForBanned();
        this.UpdateMaintenanceMode();

        this.Tutorial.CheckOnboardingFlow();

        // Records local time, not UTC.
        this.Profile.Stats.RegisterLoginTime(DateTime.Now);

        this.Profile.Subscriptions.TryClaimAnyReward();

        PangolinIAP.Initialise();

        this.deepLinks.SetupDeepLinkCallbacks();

        yield return null;

        // Adds one to the played-time stat on every launch.
        this.Profile.Stats.Add(StatType.Time_Played, 1);
        yield return null;

        Logger.LogCh("startup", "StartupTask finished");

        this.Bus.AddListener<GameStateChange>(e => HandleGameEnd(e));
        this.Bus.AddListener<UserProfileReceived>(TriggerExternalPurchaseOnProfileReceived);

        // Checks for news once now and again whenever the config changes, using the same
        // remove-then-add pattern as above.
        NewsDialog.Check();
		GameConfigHandler.Instance.ConfigChanged -= NewsDialog.Check;
		GameConfigHandler.Instance.ConfigChanged += NewsDialog.Check;

        // On the recovery path the transition is released only now, and Start waits for it to fade
        // out, so the player sees the menu only after all setup is done.
        if (this.startupTransitionLock != null)
        {
            this.startupTransitionLock.Release();
            yield return this.startupTransitionLock.WaitForFadeOut();
            this.startupTransitionLock = null;
        }

        Bus.AddListener<NetworkStateChange>(this.HandleNetworkStateChange, this.gameObject);

        this.startupTaskFinished = Time.realtimeSinceStartup;
        // For example, if awakeTime = 0.5, startupTaskFinished = 12.5 and the terms took 4
        // seconds, then awake_to_menu = 12.5 - 0.5 - 4 = 8.0. startup_to_menu measures from
        // process start instead of Awake.
        LogSetup.SendPerformanceData("appstart", new Dictionary<string, object>
		{
            { "wakeup_time", this.awakeTime },
            { "wakeup_to_splash", this.splashStart - this.awakeTime },
		    { "splash_duration", this.splashFinish - this.splashStart },
		    { "awake_to_menu", this.startupTaskFinished - this.awakeTime - termsAndConditionsDuration },
		    { "startup_to_menu", this.startupTaskFinished-termsAndConditionsDuration},
		});

		// External promoted purchases need a server id. The same check runs when a profile arrives
		// and on resume, which covers ids that arrive after startup.
		if (FeatureFlags.ExternalPromotedIAP &&
    		!string.IsNullOrEmpty(App.Instance.Profile.ServerClide))
		{
			PangolinIAP.TriggerExternalPurchasesIfNecessary();
		}
	}


	/// <summary>
	/// Tears down the old manager and moves the ban handler to the new one; passing null detaches
	/// without attaching anything.
	/// </summary>
	private void SetNetworkManager(com.torvinex.pangolin.network.NetworkManager networkManager)
	{
		if (this.Network != null)
		{
			this.Network.Teardown();
			this.Network.OnBanInfo -= OnBanInfo;
		}

		this.Network = networkManager;

		if (this.Network != null)
		{
			this.Network.OnBanInfo += OnBanInfo;
		}
	}

	/// <summary>
	/// Reuses a platform that already exists and runs Init only on one created here. The handler is
	/// set in both cases, so callbacks always reach the current App.
	/// </summary>
	private IEnumerator InitSocial()
	{
	    bool socialPlatformReady = ApeSocial.IsCreated;
	    IApeSocial platform;
	    if (socialPlatformReady)
	    {
	        platform = ApeSocial.Platform;
	    }
	    else
	    {
	        platform = ApeSocial.Create<ApeSocialSimplePlayGamesLogin>(null);
	    }
	    platform.SetHandler(new PangolinSocial(this));
	    if (!socialPlatformReady)
        {
            yield return platform.Init(new PangolinSocial.Config());
        }
	}

    /// <summary>
    /// Closes the splash and waits for its exit transition. An empty or null path shows no
    /// transition and leaves startupTransitionLock unchanged.
    /// </summary>
    private IEnumerator SwapSplashForTransition(string recoveryTransition)
    {
        if (this.SplashScreen.IsAliveAndOpen())
        {
            this.SplashScreen.Close();
            while (this.SplashScreen.TransitionOut.IsPlaying())
            {
                yield return null;
            }

            this.SplashScreen = null;
        }

        if (!string.IsNullOrEmpty(recoveryTransition))
        {
            this.startupTransitionLock = this.RootUI.Transitions.Show(recoveryTransition);
        }
    }

	/// <summary>
	/// Releases the lock without clearing the field, so the end of Start still waits on its
	/// fade-out.
	/// </summary>
	public void ReleaseStartupTransitionLock()
	{
		if (this.startupTransitionLock != null)
		{
			this.startupTransitionLock.Release();
		}
	}

	/// <summary>
	/// Reacts only to the Terminated state, re-registering notifications and rescheduling them all
	/// in a profiled coroutine.
	/// </summary>
	private void HandleGameEnd(GameStateChange m)
	{
		if (m.newState == GameSessionModel.GameState.Terminated)
		{
            Notifications.Register();

            PangolinCoroutineExtensions.StartProfiledCoroutine(this, "RescheduleNotifications", PangolinNotifications.RescheduleAll());
		}
	}

	private void HandleNetworkStateChange(NetworkStateChange change)
	{
		this.UpdateConnectingTransitionDialog();
	}

	/// <summary>
	/// Called every frame from Update and on each network state change. The prefab is loaded once
	/// with permanent cache scope and added to the transition layer; after that it is only toggled
	/// active or inactive.
	/// </summary>
	private void UpdateConnectingTransitionDialog()
	{
		var gameConfig = GameConfigHandler.Instance;
		var networkConfig = gameConfig.Data.NetworkConfig;

		bool shouldShowConnecting = this.IsOfflineBlocked();
		if (shouldShowConnecting)
		{
			if (this.connectingTransitionDialog)
			{
				if (!this.connectingTransitionDialog.gameObject.activeSelf)
				{
					this.connectingTransitionDialog.gameObject.SetActive(true);
				}
			}
			else
			{
				var dialog = ResourceCache.Load<ConnectingTransition>(networkConfig.connectingDialog, ResourceCache.Scope.Permanent);
				this.connectingTransitionDialog = this.RootUI.AddPrefabToLayer(dialog, this.RootUI.TransitionLayer);
			}
		}
		else
		{
			this.HideConnectingTransitionDialog();
		}
	}

	private void HideConnectingTransitionDialog()
	{
		// always hide the connecting dialog if we are connected
		if (this.connectingTransitionDialog && this.connectingTransitionDialog.gameObject.activeSelf)
		{
			this.connectingTransitionDialog.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Always returns the Unity Ads implementation; Start decides whether it is initialised.
	/// </summary>
	private IAds CreateVideoAds()
	{
		return new AddImplementation_UnityAds();
	}

    public void OnDeepLinkAttributionRecieved(string link)
    {
        deepLinks.HandleDeepLink(link);
    }

	/// <summary>
	/// Queued on SequenceRunner rather than run directly, so it waits behind other queued tasks,
	/// such as opening the holiday menu.
	/// </summary>
	public void OpenShopWithItem(ShopItemTemplate shopItem, string source)
	{
        // need a task because we might need to open Holiday menu
        this.SequenceRunner.QueueAppend(this.OpenShopWithItemTask, shopItem, source);
    }

    private IEnumerator OpenShopWithItemTask(ShopItemTemplate shopItem, string source)
    {
        // OpenShopMenu returns null while in game, in which case nothing is opened and no scroll
        // is set.
        var dialog = OpenShopMenu(source);
        if (dialog != null && dialog.ItemList && shopItem != null)
        {
            dialog.ItemList.SetInitialScrollToItem(shopItem);
        }

        yield break;
    }

	private void TriggerExternalPurchaseOnProfileReceived(UserProfileReceived evt)
	{
		if (FeatureFlags.ExternalPromotedIAP &&
			!string.IsNullOrEmpty(App.Instance.Profile.ServerClide))
		{
			PangolinIAP.TriggerExternalPurchasesIfNecessary();
		}
	}

    /// <summary>
    /// Compares the device model with each configured entry, ignoring case. The first match queues
    /// one blocking dialog with a single OK close button and stops the loop; a missing config or an
    /// empty list does nothing.
    /// </summary>
    private void CheckForDeviceSupport()
    {
        if (GameConfigHandler.Instance.Data.SystemConfig != null)
        {
            if (GameConfigHandler.Instance.Data.SystemConfig.UnsupportedDeviceModels != null
                && GameConfigHandler.Instance.Data.SystemConfig.UnsupportedDeviceModels.Length > 0)
            {
                for (int i = 0; i < GameConfigHandler.Instance.Data.SystemConfig.UnsupportedDeviceModels.Length; i++)
                {
                    if (String.Equals(SystemInfo.deviceModel, 
                        GameConfigHandler.Instance.Data.SystemConfig.UnsupportedDeviceModels[i],
                        StringComparison.OrdinalIgnoreCase))
                    {
                        BasicDialog.AppendSequence(Lang.Tran("device-unsupported", "Sorry - Fastlane does not support your device model."),
                            true, // block click
                            new BasicDialog.Button[]
                            {
                                new BasicDialog.Button()
                                {
                                    Text = Lang.Tran("CallToAction_OK", "OK"),
                                    IsClose = true,
                                },
                            });
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the last load time in milliseconds for each path; loading the same path again
    /// overwrites the earlier entry.
    /// </summary>
    private readonly Dictionary<string, float> PrecacheDurations = new Dictionary<string, float>();

    /// <summary>
    /// Wall-clock time around one cache load, so a path that is already cached records close to
    /// zero.
    /// </summary>
    private void Precache<T>(string path) where T : UnityEngine.Object
    {
        DateTime start = DateTime.UtcNow;
        ResourceCache.Load<T>(path);
        TimeSpan duration = DateTime.UtcNow - start;
        PrecacheDurations[path] = (float)duration.TotalMilliseconds;
    }

    /// <summary>
    /// Does nothing when precaching is Off. Otherwise each group (sprites, textures, dialogs,
    /// vehicles, weapons) is timed and logged separately, and each vehicle prefab is loaded twice,
    /// once as VehicleView and once as SpriteRenderer.
    /// </summary>
    private void PrecacheCommonResources()
    {
        if (PlayerPrefKeys.PrecachingValueCached == PlayerPrefKeys.PrecachingValue.Off)
        {
            return;
        }

        var configHandler = GameConfigHandler.Instance;

        // precache some resources
        Logger.InfoCh("Pool", "PrecacheCommonResources START");

        DateTime overallStart = DateTime.UtcNow;

        DateTime start = overallStart;
        foreach (var path in configHandler.GlobalConfig.PreCacheSprites)
        {
            this.Precache<Sprite>(path);
        }
        TimeSpan duration = DateTime.UtcNow - start;
        Logger.InfoCh("Pool", "PreCacheSprites took ", duration.TotalMilliseconds, "ms");

        start = DateTime.UtcNow;
        foreach (var path in configHandler.GlobalConfig.PreCacheTextures)
        {
            this.Precache<Texture2D>(path);
        }
        duration = DateTime.UtcNow - start;
        Logger.InfoCh("Pool", "PreCacheTextures took ", duration.TotalMilliseconds, "ms");

        start = DateTime.UtcNow;
        foreach (var path in configHandler.GlobalConfig.PreCacheDialogs)
        {
            this.Precache<BaseDialog>(path);
        }
        duration = DateTime.UtcNow - start;
        Logger.InfoCh("Pool", "PreCacheDialogs took ", duration.TotalMilliseconds, "ms");

        start = DateTime.UtcNow;
        foreach (var vehicle in configHandler.Data.PlayerVehicleDatabase)
        {
            this.Precache<VehicleView>(vehicle.prefab);
            this.Precache<SpriteRenderer>(vehicle.prefab);
            this.Precache<ArmorView>(vehicle.armorPrefab);
            this.Precache<Texture2D>(vehicle.specular);
            foreach (var liveryTemplate in vehicle.liveries)
            {
                this.Precache<Texture2D>(liveryTemplate.mask);
                this.Precache<Texture2D>(liveryTemplate.icon);
            }
        }
        duration = DateTime.UtcNow - start;
        Logger.InfoCh("Pool", "PlayerVehicleDatabase took", duration.TotalMilliseconds, "ms");

        start = DateTime.UtcNow;
        foreach (var url in configHandler.Data.WeaponDatabase)
        {
            this.Precache<SpriteRenderer>(url.prefab);
            // Weapons without Colors skip their livery and specular textures.
            if (url.Colors != null)
            {
                this.Precache<Texture2D>(url.Colors.Livery);
                this.Precache<Texture2D>(url.Colors.Specular);
            }
        }
        duration = DateTime.UtcNow - start;
        Logger.InfoCh("Pool", "WeaponDatabase took", duration.TotalMilliseconds, "ms");

        Logger.InfoCh("Pool", "PrecacheCommonResources END");
    }

	private void CheckForBanned()
	{
	}

	private void SetBannedDialog(bool show)
	{
	}

	private void OnBanInfo(bool isBanned)
	{
	}

	private void OnDisable()
	{
		Logger.Info("App disabled");
	}

	/// <summary>
	/// RootUI lives under its own root object rather than under App, so it is destroyed explicitly.
	/// A duplicate App destroyed in Awake has neither RootUI nor a leaderboard set, so it leaves
	/// the live instance alone.
	/// </summary>
	protected void OnDestroy()
	{
		if (this.RootUI)
		{
			UnityEngine.Object.DestroyImmediate(this.RootUI.transform.root.gameObject);
		}

		if (this.GlobalLeaderboard != null)
		{
			this.GlobalLeaderboard.Dispose();
			this.GlobalLeaderboard = null;
		}
	}

	/// <summary>
	/// Profile timers (key refresh, job refresh, shop rotation) run only when a profile exists and
	/// no race is active.
	/// </summary>
	protected void Update()
	{
		if (this.ProfileUtil != null && this.Profile != null && !this.IsGameActive)
		{
		    if (this.Profile.Resources != null)
		    {
		        this.Profile.Resources.CheckForKeyRefresh();
		    }

		    if (this.Profile.Missions != null)
			{
				this.Profile.Missions.CheckForJobRefresh();
			}

            // check every update in case the timer hits
		    PlayerShop shop = GetCurrentPlayerShop();
            if (shop != null)
            {
                shop.CheckShopUpdate();
            }
        }

        // note: We set this notification every service, because there are a lot of situations
        // we would have to capture to know when to set it..
        if (this.RootUI != null && !this.IsGameActive && this.RootUI.Dialogs.CurrentDialog is MainMenu)
        {
            PangolinNotifications.Service();
        }

        if (LogstashLogger.Instance != null)
        {
            LogstashLogger.Instance.Service();
        }

        // Re-evaluated every frame, so the overlay tracks the connection state even without a
        // network event.
        this.UpdateConnectingTransitionDialog();
	}

    /// <summary>
    /// Picks the holiday shop while holiday mode is on; Profile must already be loaded.
    /// </summary>
    public PlayerShop GetCurrentPlayerShop()
    {
        return Holidays.InHolidayMode ? Profile.HolidayShop : Profile.MainShop;
    }

	/// <summary>
	/// Ends the analytics session on pause and starts a new one on resume. Both are skipped until a
	/// profile exists, so startup's own StartSession call is not duplicated.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		Logger.InfoCh("startup", "OnApplicationPause", paused);

		if (this.ProfileUtil == null || this.Profile == null)
		{
		    return;
		}

		if (paused)
		{
			PangolinAnalytics.EndSession();
        }
		else
		{
			PangolinAnalytics.StartSession();
			if (FeatureFlags.ExternalPromotedIAP)
			{
				PangolinIAP.TriggerExternalPurchasesIfNecessary();
			}
		}
	}

	private void OnApplicationQuit()
	{
		PangolinAnalytics.EndSession();
	}

	public bool DidAppVersionChange()
	{
		bool result = false;

		return result;
	}

	/// <summary>
	/// Clears scene-scoped cached resources before the scene switch and forces a collection
	/// afterwards, releasing the previous scene's memory.
	/// </summary>
	public void LoadBlankScene()
	{
        ResourceCache.Clear(ResourceCache.Scope.Scene);
        SceneManager.LoadScene("Blank");
        GC.Collect();
	}

    public void LoadRaceScene()
    {
        ResourceCache.Clear(ResourceCache.Scope.Scene);
        // Uses the shadowed race scene only when the RaceShadows flag is on; otherwise the blank
        // scene.
        SceneManager.LoadScene(FeatureFlags.RaceShadows ? "RaceShadow" : "Blank");
        GC.Collect();
    }

	/// <summary>
	/// The !this check is true once Unity has destroyed the object. The coroutine runner is stopped
	/// and destroyed first so no startup or menu coroutine keeps running, and _instance is cleared
	/// so the next App's Awake does not treat itself as a duplicate.
	/// </summary>
	public void Restart()
	{
        if (!this)
        {
            Logger.WarnCh("startup", "Restart, but app already destroyed");
            return;
        }

        Logger.InfoCh("startup", "Restart");

		if (this.CoroutineRunner != null)
		{
			this.CoroutineRunner.StopAllCoroutines();
			DestroyImmediate(this.CoroutineRunner.gameObject);
		}

		DestroyImmediate(this.gameObject);
        _instance = null;
		SceneManager.LoadScene("Startup");
	}

    /// <summary>
    /// Applies any pending config before building the menu, then runs the menu task on the
    /// persistent coroutine runner.
    /// </summary>
    public void GotoMainMenu(RaceSettings fromRaceSettings, SALocker.LockToken andReleaseLock, SALocker.LockToken tutorialPauseLock)
    {
        this.ConfigLoader.LoadPendingConfig();
        this.CoroutineRunner.StartProfiledCoroutine("GoToMenu", this.GotoMenuTask("UIPrefabs/MainMenu", fromRaceSettings, andReleaseLock, tutorialPauseLock));
    }

	/// <summary>
	/// A random transition covers the scene change only when the splash is already gone, such as on
	/// return from a race; at startup the splash covers it. Locks are released in a fixed order
	/// once the menu is up: the race's main locks, the sequence lock, then the tutorial lock. After
	/// that the splash closes, and the holiday lock goes last.
	/// </summary>
	private IEnumerator GotoMenuTask(string prefab, RaceSettings fromRaceSettings, SALocker.LockToken andReleaseLock, SALocker.LockToken tutorialPauseLock)
	{
	    SAUITransitionLock transition = null;
        if (SplashScreen == null)
        {
            transition = Transitions.ShowRandomTransition();
            while (transition != null && transition.FadingIn)
            {
                yield return null;
            }
        }

        this.LoadBlankScene();

		if (this.Profile != null)
		{
			this.Profile.Events.CheckEvents();
		}
		yield return null;

		// load menu
		BaseDialog dialog = this.RootUI.AddDialogPrefab<BaseDialog>(Resources.Load<BaseDialog>(prefab));

        // Profile is dereferenced here without a null check, unlike the events check above.
        this.Profile.Missions.RefreshDailyMissions(true, true, 0, MissionCategoryType.MainMenu);

		if (this.holidays.InHolidayMode)
		{
            this.OpenHolidayMenu();
        }

        if (transition != null)
        {
            transition.Release();
            transition = null;
        }

        // wait for nav controller to boot it's Collider2D and some other stuff
		yield return null;
		yield return null;

		this.CheckMenuVideoPrompts();
		// Waits for the profile checks and any name-change dialog to finish before the onboarding
		// check runs.
		yield return this.CoroutineRunner.StartProfiledCoroutine("VerifyPlayerProfile", this.VerifyPlayerProfile());

	    while (dialog.IsTransitioning)
        {
            yield return null;
        }

		// check and monitor for flow
        tutorial.CheckOnboardingFlow();

		SpawnPersistentUIs();

		if (fromRaceSettings != null)
        {
			fromRaceSettings.ReleaseMainLocks();
		}

		if (andReleaseLock != null) {
		    andReleaseLock.Release();
		}

		if (tutorialPauseLock != null)
		{
            tutorialPauseLock.Release();
		}

        if (this.SplashScreen.IsAliveAndOpen())
        {
            this.SplashScreen.Close();
            while (this.SplashScreen.TransitionOut.IsPlaying())
            {
                yield return null;
            }

            this.SplashScreen = null;
        }

        if (fromRaceSettings != null)
        {
            fromRaceSettings.ReleaseHolidayLock();
        }
	}

	/// <summary>
	/// Each overlay is created only once and reused on later menu visits; only the radio and
	/// resources views are reactivated here.
	/// </summary>
	private void SpawnPersistentUIs()
	{
        Logger.LogCh("startup", "StartupTask loading persistent UIs");

        if (this.RadioView == null)
        {
            bool stereo = GetEffectiveRuntimePlatform() == RuntimePlatform.IPhonePlayer;
            this.RadioView = this.RootUI.AddPrefabToLayer(Resources.Load<GameObject>(stereo ? "UIPrefabs/StereoUI" : "UIPrefabs/RadioMenu"), this.RootUI.OverlayLayer);
        }

        if (this.ResourcesView == null)
        {
            this.ResourcesView = this.RootUI.AddPrefabToLayer(Resources.Load<GameObject>("UIPrefabs/ResourcesMenu"), this.RootUI.OverlayLayer);
        }

        if (this.SocialOverlay == null)
        {
            this.SocialOverlay = this.RootUI.AddPrefabToLayer(Resources.Load<GameObject>("UIPrefabs/SocialLoginOverlay"), this.RootUI.OverlayLayer);
        }

        this.RadioView.SetActive(true);
        this.ResourcesView.SetActive(true);
    }

    /// <summary>
    /// Currently returns Application.platform unchanged; both platform-based choices in this class
    /// go through it.
    /// </summary>
    public static RuntimePlatform GetEffectiveRuntimePlatform()
    {
        var kind = Application.platform;
        return kind;
    }

    private void CheckMenuVideoPrompts()
    {
        this.Profile.Videos.CheckAllEventDurations();
        var result = Profile.Videos.TriggerVideoEvent(VideoEventType.MenuLoad);
    }

    /// <summary>
    /// Runs post-load checks a frame after the menu appears. A profile with no name gets a blocking
    /// name-change dialog, and the coroutine waits until it closes.
    /// </summary>
    private IEnumerator VerifyPlayerProfile()
    {
        yield return null;

        this.Profile.PostLoadProfileChecks();
        yield return null;

        // no name? need to create one
        if (string.IsNullOrEmpty(App.Instance.Profile.Name))
        {
            var nameChangeDialog = App.Instance.RootUI.AddDialogPrefab(Resources.Load<BaseDialog>("UIPrefabs/NameChange"));
            while (nameChangeDialog.IsAliveAndOpen())
            {
                yield return null;
            }
        }
    }

	/// <summary>
	/// Returns null without opening anything while the UI is in the in-game state; callers must
	/// check the result.
	/// </summary>
	public ShopMenu OpenShopMenu(string purchaseSource)
	{
	    ShopMenu dialog = null;
		if (App.Instance.RootUI.ActiveUIState != UIStates.InGame)
		{
			dialog = App.Instance.RootUI.AddDialogPrefab<ShopMenu>(Resources.Load<ShopMenu>("UIPrefabs/ShopMenu"));
			dialog.SetTrafficSource(purchaseSource);
        }

        return dialog;
    }

    /// <summary>
    /// Queues a maintenance dialog with no buttons, so the player cannot dismiss it, and records it
    /// through the shown callback. When maintenance is off, any recorded dialog is closed.
    /// </summary>
    public void UpdateMaintenanceMode()
    {
        if (this.Profile.IsInMaintenanceMode)
        {
			BasicDialog.AppendSequence(
	            Lang.Tran("maintenancedialog-message", "Sorry, the game is currently down for maintenance. Please check back later!"),
                false, // block click
                "UIPrefabs/MaintenanceMode",
                this.OnMaintenenceModeDialogShown,
                new BasicDialog.Button[]
	            {
	            });
        }
        else if (this.ActiveMaintenanceModeDialog)
        {
            this.ActiveMaintenanceModeDialog.Close();
        }
    }

    public void OnMaintenenceModeDialogShown(BasicDialog dialog)
    {
        this.ActiveMaintenanceModeDialog = dialog;
        // Maintenance may have ended while the dialog waited in the sequence.
        if (!this.Profile.IsInMaintenanceMode)
        {
            dialog.Close();
        }
    }

    /// <summary>
    /// Runs after every Update, so all changes made this frame go out in a single save, and never
    /// during an active race.
    /// </summary>
    protected void LateUpdate()
    {
        if (!this.IsGameActive && this.ProfileUtil != null && this.ProfileUtil.NeedsSaving)
        {
            this.ProfileUtil.SaveAndSend(null);
        }
    }

    /// <summary>
    /// Both cheat-key helpers return true only in the editor, so cheat bindings are inert in
    /// builds.
    /// </summary>
    public static bool CheatKeyDown(KeyCode code)
    {
        if (Application.isEditor)
        {
            return Input.GetKeyDown(code);
        }
        return false;
    }

    public static bool CheatKeyHeld(KeyCode code)
    {
        if (Application.isEditor)
        {
            return Input.GetKey(code);
        }
        return false;
    }

    public void OpenMissionsMenu()
    {
        this.RootUI.AddDialogPrefab(ResourceCache.Load<BaseDialog>("UIPrefabs/MissionsMenu"));
    }

	/// <summary>
	/// A claimable holiday reward takes precedence: the claim task is queued instead of opening the
	/// menu.
	/// </summary>
	public void OpenHolidayMenu()
    {
        if (Profile != null && Profile.Holidays.HaveHolidayToClaim(Profile.Time.GetUtcNow()))
        {
            Holidays.TryEnqueueClaimRewardTask();
        }
        else 
        {
            this.RootUI.AddDialogPrefab(ResourceCache.Load<BaseDialog>("UIPrefabs/HolidayMenu"));
        }
    }

    private bool forceOnlineDisabled = false;

    /// <summary>
    /// True only when forcing online has not been disabled, a network manager exists, online play
    /// is required, and the network is neither connecting nor connected.
    /// </summary>
    public bool IsOfflineBlocked()
    {
        if (this.forceOnlineDisabled)
        {
            return false;
        }

        if (Network == null)
        {
            return false;
        }

        if (!FeatureFlags.OnlineRequired)
        {
            return false;
        }

        if (this.Network.IsConnectingOrConnected())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The flag is never reset on this instance; only a new App after Restart starts with it false
    /// again.
    /// </summary>
    public void MigratedAwayDisableForceOnline()
    {
        this.forceOnlineDisabled = true;
        UpdateConnectingTransitionDialog();
    }

    private const string DevLoginPrefKey = "DEV_LOGIN";

    /// <summary>
    /// Start reads this preference on the next launch to choose the dev-login path and deletes it
    /// after the network sync.
    /// </summary>
    public static void SetDevLogin(bool devLogin)
    {
        if (devLogin)
        {
            PlayerPrefs.SetInt(DevLoginPrefKey, 1);
        }
        else
        {
            PlayerPrefs.DeleteKey(DevLoginPrefKey);
        }
    }

    private AppTutorial tutorial;
    private AppHolidays holidays;
    private AppConfigLoader configLoader;
    private AppRace race;
    private AppDeepLinks deepLinks;

	private static App _instance;
	private string bannedFilePath;

    private ConnectingTransition connectingTransitionDialog;

    // timing info for performance gathering
    private float awakeTime, splashStart, splashFinish, startupTaskFinished;

    private SAUITransitionLock startupTransitionLock;
}
