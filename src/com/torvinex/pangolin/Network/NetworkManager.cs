using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.cms;
using com.torvinex.eventbus;
using com.torvinex.logger;
using com.torvinex.network.proto;
using com.torvinex.pangolin;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui;
using com.torvinex.pangolin.ui.Login;
using com.torvinex.pangolin.View;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using com.torvinex.social;
using com.torvinex.unityui;
using Network;
using TorviNex.JBConsole;
using TorviNex.Linq;
using UnityEngine;

namespace com.torvinex.pangolin.network
{
    public class NetworkManager
    {
        public enum NetworkState
        {
            Disconnected,
            Connecting,
            Connected
        }

        private const string LAST_PROFILE_SEND_TIME_PREF = "pangolin.LastProfileSendTime";

        private NetworkState _state;

        public DateTime LastConnectionAttemptTime;
        private IPangolinCoroutineRunner coroutineRunner;
        private NetworkTransactionLog transactionLog;

        public bool HaveDoneInitialSync;
        public bool CheckForNewCMS = true;

        private bool tryConnectNow;
        private DateTime lastProfileSendTime;

        private static bool shownUpgrade;

        readonly Func<IAuditCommand, bool> isPersistedNetworkRequestThatCanWaitForDispatch;

        private EventBus bus;
        private readonly CintaProvider cintaProvider;
        private SocialAuthProvider socialAuthProvider;
        private AccountConflictDialog runningConflictDialog;
        private SAUITransitionLock accountRecoveryLock;

        public readonly List<IAuditCommand> AwaitingResponses = new List<IAuditCommand>();
        public readonly List<IAuditCommand> NetworkRequests = new List<IAuditCommand>();

        public LeaderboardModel LeagueRoom = new LeaderboardModel(new LeagueRoomModelSettings());
        public Action<bool> OnBanInfo = (a) => { };

        public NetworkManager(EventBus bus)
        {
            this.bus = bus;

            transactionLog = new NetworkTransactionLog();

            cintaProvider = new CintaProvider();

            string lastSendSecsStr = PlayerPrefs.GetString(LAST_PROFILE_SEND_TIME_PREF, "0");
            long lastSendSecs = Convert.ToInt64(lastSendSecsStr);
            lastProfileSendTime = DateUtils.UnixSecondsToDateTime(lastSendSecs);

            if (AbstractRpcService<com.torvinex.pangolin.commands.BatchRequestHeader, com.torvinex.pangolin.commands.BatchResponseHeader, com.torvinex.pangolin.commands.RequestHeader, com.torvinex.pangolin.commands.ResponseHeader>.NetworkLogger == null)
            {
                NetworkLogger logger = new NetworkLogger();
                AbstractRpcService<com.torvinex.cms.BatchRequestHeader, com.torvinex.cms.BatchResponseHeader, com.torvinex.cms.RequestHeader, com.torvinex.cms.ResponseHeader>.NetworkLogger = logger;
                AbstractRpcService<com.torvinex.pangolin.commands.BatchRequestHeader, com.torvinex.pangolin.commands.BatchResponseHeader, com.torvinex.pangolin.commands.RequestHeader, com.torvinex.pangolin.commands.ResponseHeader>.NetworkLogger = logger;
                AbstractUserService.OnExecCmd = logger.LogUserServiceCmd;
            }

            isPersistedNetworkRequestThatCanWaitForDispatch = IsPersistedNetworkRequestThatCanWaitForDispatch;

            bus.AddListener<ServerRewardClaimStartEvent>(OnServerRewardClaimStart);

            Comms = new PangolinComms();
            Comms.LoginMigrationHandler = new PangolinAccountMigrationHandler(App.Instance, this);
            Comms.OnNetworkDisconnected += HandleNetworkDisconnected;
            Comms.OnError += HandleCommsError;
            Comms.OnOffline += HandleOffline;
            Comms.OnServerTimestampReceived += HandleServerTimestampReceived;
            Comms.OnOptionalUpgrade += HandleOptionalUpgrade;
            Comms.OnForceUpgrade += HandleForceUpgrade;
            Comms.OnSystemInMaintenance += HandleMaintenance;
            Comms.OnSystemOutOfMaintenance += HandleOutOfMaintenance;
            Comms.IsInMaintenance = App.Instance != null && App.Instance.Profile != null && App.Instance.Profile.IsInMaintenanceMode;

            SetState(NetworkState.Disconnected);

            List<IPersistedNetworkRequest> reqs = transactionLog.LoadLog();
            foreach (var req in reqs)
            {
                if (!EnqueueRequest(req, false))
                {
                    transactionLog.DiscardItem(req);
                }
            }

        }

        public NetworkManager.NetworkState State { get { return _state; } }

        public TimeSpan MininumConnectionAttemptWait { get { return new TimeSpan(GameConfigHandler.Instance.Data.NetworkConfig.reconnectAttemptInterval * TimeSpan.TicksPerMillisecond); } }

        public Coroutine RunningCoroutine { get; private set; }

        public PangolinComms Comms { get; private set; }

        public bool IsAwaitingResponses { get { return AwaitingResponses.Count > 0; } }

        public bool IsForceFlushPending { get; private set; }

        public DateTime LastProfileSendTime { get { return lastProfileSendTime; } }

        public void MarkLastProfileSendTime()
        {
            lastProfileSendTime = DateTime.UtcNow;
            int lastSendSecs = DateUtils.DateTimeToUnixSecs(lastProfileSendTime);
            PlayerPrefs.SetString(LAST_PROFILE_SEND_TIME_PREF, lastSendSecs.ToString());
            PlayerPrefs.Save();
        }

        internal void Start(IPangolinCoroutineRunner coroutineRunner)
        {
            Logger.InfoCh("comms", "Starting NetworkManager", GetHashCode());
            this.coroutineRunner = coroutineRunner;
            RunningCoroutine = coroutineRunner.StartProfiledCoroutine("NetworkTask", NetworkTask());
        }

        internal void Stop()
        {
            Logger.InfoCh("comms", "Stopping NetworkManager", GetHashCode(), "running", RunningCoroutine, "on", coroutineRunner);
            if (coroutineRunner != null && RunningCoroutine != null)
            {
                coroutineRunner.StopCoroutine(RunningCoroutine);
            }
        }

        private bool IsPersistedNetworkRequestThatCanWaitForDispatch(IAuditCommand command)
        {
            var persisted = command as IPersistedNetworkRequest;
            return persisted != null && persisted.ShouldWaitForDispatch();
        }

        private void SetState(NetworkState newState)
        {
            var oldState = _state;
            _state = newState;

            if (bus != null)
            {
                bus.Fire(new NetworkStateChange() { newState = newState, previousState = oldState, networkManager = this });
            }
        }

        void HandleNetworkDisconnected()
        {
            SetState(NetworkState.Disconnected);
        }

        void HandleOutOfMaintenance()
        {
            if (App.Instance.Profile != null)
            {
                App.Instance.Profile.StopMaintenanceMode();
            }
        }

        void HandleMaintenance()
        {
            if (App.Instance.Profile != null)
            {
                App.Instance.Profile.StartMaintenanceMode();
            }
        }

        void HandleForceUpgrade(VersionInfoTO latestVersion)
        {
            if (latestVersion != null)
            {
                ShowUpgrade(latestVersion, true);
            }
        }

        void HandleOptionalUpgrade(VersionInfoTO latestVersion)
        {
            if (latestVersion != null && App.Instance.Profile != null && App.Instance.Profile.Resources.Level >= GameConfigHandler.Instance.Data.NetworkConfig.ShowOptionalUpgradeMinLevel)
            {
                ShowUpgrade(latestVersion, false);
            }
        }

        static void ShowUpgrade(VersionInfoTO latestVersion, bool force)
        {
            if (shownUpgrade)
            {
                return;
            }
            shownUpgrade = true;

            string upgradeUrl = latestVersion.appleUpgradeUrl;

#if UNITY_ANDROID
            upgradeUrl = latestVersion.androidUpgradeUrl;
#endif

            BasicDialog.AppendSequence(Lang.Tran("upgradedialog-message", "Your app is out of date, please update!"), !force, new BasicDialog.Button()
            {
                Action = delegate ()
                {
                    if (!String.IsNullOrEmpty(upgradeUrl))
                    {
                        Application.OpenURL(upgradeUrl);
                    }
                },
                IsClose = !force,
                Text = Lang.Tran("upgradedialog-ok", "Update!")
            }
            );
        }

        internal IEnumerator RunAccountConflictDialog(PangolinLoginConflict[] conflicts, System.Action<PangolinLoginConflict> onConflictSelected)
        {
            var command = new GetPlayerBasicInfoCommand(conflicts);
            yield return Comms.GameService.ExecuteCoroutine(command);

            if (command.CallStatus == null || command.CallStatus.Status != com.torvinex.network.NetworkCallStatus.FINISHED)
            {
                // this rpc call gets called singleton style from login so has its own lifetime
                Logger.ErrorCh("comms", 51, "Failed to get data about migrating accounts", command.CallStatus != null ? command.CallStatus.Status.ToString() : "NO STATUS!");
                yield break;
            }

            Texture2D blurTexture = null;
            if (FeatureFlags.BackgroundBlur)
            {
                blurTexture = BlurBackgroundUtil.GetFullScreenBlurTexture(App.Instance.RootUI, blurIterations: 1,
                downscale: 2, blurTextureDimension: 1.5f, displayAfterBlur: true, prettyIfUsed: true);
            }

            foreach (var conflict in conflicts)
            {
                if (conflict.loginBy != LoginBy.LEGACY && conflict.loginBy != LoginBy.GOOGLE)
                {
                    DateTime timeMigrationAllowed = PlayerAccountMigrations.GetTimeMigrationAllowed(conflict.playerBasicInfo.migrations);
                    if (DateTime.UtcNow < timeMigrationAllowed)
                    {
                        BasicDialog.Show(App.Instance.CoroutineRunner, new BasicDialog.Parameters(
                            Lang.Tran("accountmigration-cooldown-header", "Account Suspended"),
                            Lang.Tran("accountmigration-cooldown-body", "SuspensionElapseTime", timeMigrationAllowed.ToLocalTime().ToString(TorviNex.Lang.Lang.Culture), "Due to too many account recoveries, the account for this login is temporarily suspended (until [SuspensionElapseTime]). Please try again later.\n\nIf you think this is wrong, please email support."),
                            blurTexture,
                            false,
                            new BasicDialog.Button(Lang.Tran("button-email"), Util.MailHelper.SendAccountSuspensionEmail, true),
                            new BasicDialog.Button(Lang.Tran("button-continue"), DoInteractiveLogout, true)));
                        yield break;
                    }
                }
            }

            if (runningConflictDialog == null)
            {
                var accountConflictDialogPrefab = ResourceCache.Load<AccountConflictDialog>("UIPrefabs/AccountConflict");
                runningConflictDialog = App.Instance.RootUI.AddDialogPrefab(accountConflictDialogPrefab);
                runningConflictDialog.SetBackgroundTexture(blurTexture);
            }

            PangolinLoginConflict conflictSelected = null;
            runningConflictDialog.Setup(
                conflicts,
                loginConflictSelected =>
                    {
                        conflictSelected = loginConflictSelected;
                        runningConflictDialog.Close();
                    });

            App.Instance.ReleaseStartupTransitionLock();

            while (runningConflictDialog.IsAliveAndOpen())
            {
                 yield return null;
            }

            runningConflictDialog = null;

            if (conflictSelected != null)
            {
                onConflictSelected(conflictSelected);
            }
        }

        void DoInteractiveLogout()
        {
            App.Instance.CoroutineRunner.StartCoroutine(ApeSocial.Platform.UserRequestedLogout());
        }

        void HandleServerTimestampReceived(long timestamp)
        {
            ServerTime.Instance.SetCurrentTime(timestamp);
        }

        void HandleCommsError(CommsException exception)
        {
            Logger.WarnCh("comms", "Comms error", exception);
            Comms.Services.Authentication = null;
            Comms.Services.Disconnect(0);
        }

        void HandleOffline()
        {
            // This could be null if we're in-between networks.
            // we'll get a new one when we come back online
            if (Comms != null)
            {
                SetState(NetworkState.Disconnected);
            }
        }

        public void Teardown()
        {
            Stop();

            if (Comms != null)
            {
                Comms.Services.Disconnect(0);
            }

            bus.RemoveListener<ServerRewardClaimStartEvent>(OnServerRewardClaimStart);
        }

        public void ForceFlushAllPending()
        {
            IsForceFlushPending = true;
        }

        public void MarkProfileForInstantSend()
        {
            lastProfileSendTime = DateTime.MinValue;
        }

        public bool EnqueueRequest(IAuditCommand cmd, bool isNew = true)
        {
            var persisted = cmd as IPersistedNetworkRequest;
            if (isNew && persisted != null)
            {
                persisted.SetCurrentConfig();
            }

            bool added = ApplySuperceding(cmd);

            if (added)
            {
                if (isNew && persisted != null)
                {
                    // make sure it hits disk before we send
                    transactionLog.StoreItem(persisted);
                }

                NetworkRequests.Add(cmd);
            }

            return added;
        }

        bool ApplySuperceding(IAuditCommand cmd)
        {
            var command = cmd as IPersistedNetworkRequest;
            if (command != null)
            {
                for (int i = this.NetworkRequests.Count - 1; i >= 0; --i)
                {
                    var netRequest = this.NetworkRequests[i];
                    var persistedReq = netRequest as IPersistedNetworkRequest;
                    if (persistedReq != null)
                    {
                        if (persistedReq.GameConfigVersion != command.GameConfigVersion)
                        {
                            // test command versions
                            return true;
                        }

                        switch (persistedReq.IsSupercededBy(command))
                        {
                            case NetworkRequestSupercedability.CannotGoFurtherBack:
                                return true;
                            case NetworkRequestSupercedability.DoesNotSupercede:
                                break;
                            case NetworkRequestSupercedability.Supercedes:
                                NetworkRequests.RemoveAt(i);
                                transactionLog.DiscardItem(persistedReq);
                                break;
                            case NetworkRequestSupercedability.NewerShouldBeDiscarded:
                                return false;
                        }
                    }
                }
            }

            return true;

        }

        void OnServerRewardClaimStart(ServerRewardClaimStartEvent e)
        {
            ConsumeRewardsCommand rewardCommand = ConsumeRewardsCommand.Create(e.Rewards, e.UserInitiated);
            EnqueueRequest(rewardCommand);
        }

        void DoRecoverProfile(UserProfileTO userProfileTO)
        {
            App.Instance.ProfileUtil.ReplaceProfileForRecovery();

            PlayerProfileUtil.SaveProfile(userProfileTO);
            App.Instance.Restart();
            Logger.WarnCh("save", "User chose to recover profile recoveryLocalClide=",
                          userProfileTO.LocalClide, "recoveryServerClide=", userProfileTO.ServerClide, "recoveredHighScore=", userProfileTO.Stats.Find(s => s.Stat == StatType.HIGH_SCORE).Amount);

        }

        public void CheckRequestLeagueRoom()
        {
            if (LeagueRoom.Entries.Count < GameConfigHandler.Instance.GlobalConfig.MaxPlayersPerRoom)
            {
                LeagueRoomTemplate leagueRoomTemplate = GameConfigHandler.Instance.GetLeagueRoom(App.Instance.Profile.LeagueTier);
                var cmd = new UpdateLeagueRoomRpcCommand(leagueRoomTemplate);
                EnqueueRequest(cmd);
            }
        }

        public void RequestLeaguePromotion(int to)
        {
            LeagueRoomTemplate leagueRoomTemplate = GameConfigHandler.Instance.GetLeagueRoom(to);
            if (leagueRoomTemplate != null)
            {
                App.Instance.Profile.EventBus.Fire(new CheckCounters() { Source = "RequestLeaguePromotion" });
                var cmd = new UpdateLeagueRoomRpcCommand(leagueRoomTemplate, true);
                App.Instance.ProfileUtil.SaveAndSend(cmd);
            }
        }

        public IEnumerator RequestEventStart(string eventId, System.Action<StartEventResp> responseHandler)
        {
            if (State != NetworkState.Connected) yield break;
            var cmd = new StartEventCommand(eventId, responseHandler);
            EnqueueRequest(cmd);
            while (!NetworkUtil.IsFinished(cmd))
                yield return null;
        }

        public void NotifyEventMissionStart(string eventId, string missionId)
        {
            var cmd = new StartEventMissionRpcCommand(eventId, missionId);
            EnqueueRequest(cmd);
        }

        public void NotifyEventMissionCompleted(string eventId, string missionId)
        {
            var cmd = new CompleteEventMissionRpcCommand(eventId, missionId);
            App.Instance.ProfileUtil.SaveAndSend(cmd);
        }


        IEnumerator NetworkTask()
        {
            yield return null;
            while (true)
            {
                yield return null;

                if (State == NetworkState.Disconnected)
                {
                    yield return coroutineRunner.StartProfiledCoroutine("ConnectToNetwork", ConnectToNetwork());
                }

                if (State == NetworkState.Connecting)
                {
                    yield return coroutineRunner.StartProfiledCoroutine("WaitForConnection", WaitForConnection());
                }

                if (State == NetworkState.Connected)
                {
                    yield return coroutineRunner.StartProfiledCoroutine("ConnectedLoop", ConnectedLoop());
                }
            }
        }

        public TryConnectYieldInstruction TryConnectNow(float timeoutSeconds)
        {
            if (State == NetworkState.Disconnected || State == NetworkState.Connecting)
            {
                TryConnectYieldInstruction inst;

                if (State == NetworkState.Disconnected)
                {
                    tryConnectNow = true;
                }

                inst = new TryConnectYieldInstruction(this, Mathf.Max(timeoutSeconds / 3f, Time.unscaledDeltaTime * 2), timeoutSeconds);

                return inst;
            }
            return null;
        }

        public Coroutine RecoverAccount(string recoveryCode, Action<bool,string> onResult)
        {
            Logger.InfoCh("login", "Starting RecoverAccountTask");
            return coroutineRunner.StartCoroutine(RecoverAccountTask(recoveryCode, onResult));
        }

        IEnumerator RecoverAccountTask(string recoveryCode, Action<bool,string> onResult)
        {
            if (accountRecoveryLock != null && !accountRecoveryLock.IsReleased)
            {
                Logger.InfoCh("login", "accountRecoveryLock already present");
                yield break;
            }

            Logger.InfoCh("login", "RecoverAccountTask starting - awaiting transition");
            App.Instance.Transitions.EnsureRecoveryTransitionLoaded();
            accountRecoveryLock = App.Instance.RootUI.Transitions.Show("Transitions/WipeTransition_accountrecover");
            while (accountRecoveryLock != null && accountRecoveryLock.FadingIn) yield return null;
            Logger.InfoCh("login", "RecoverAccountTask starting transition finished");

            if (State == NetworkState.Disconnected)
            {
                yield return TryConnectNow(3f);
            }

            if (State != NetworkState.Connected || !Comms.IsOnline)
            {
                Logger.WarnCh("login", "Could not connect to start account recovery");
                onResult(false, Lang.Tran("help-recoverynoconnect", "Cannot connect to server."));
                if (accountRecoveryLock != null) accountRecoveryLock.Release();
                yield break;
            }

            Logger.InfoCh("login", "Attempting account recovery");

            var cmd = new RecoverLoginCommand(recoveryCode);
            var userServiceGeneric = Comms.Services.GetService<UserService>();
            yield return userServiceGeneric.ExecuteCoroutine(cmd);

            if (String.IsNullOrEmpty(cmd.RecoveredCinta))
            {
                onResult(false, Lang.Tran("help-recoverycodeserror", "Recovery failed"));
                Logger.WarnCh("login", "Account recovery failed");
            }
            else
            {
                Logger.InfoCh("login", "Cinta recovered successfully");

                var profile = App.Instance.Profile;

                var previouslyRecoveredServerClide = profile.ServerClide;

                CintaProvider.Cinta = cmd.RecoveredCinta;
                Comms.Authenticator.SetPermanentMigration(LoginBy.LEGACY, cmd.RecoveredCinta, serverClide: previouslyRecoveredServerClide);

                ClearProfileAndMarkToLoadFromNetwork();

                onResult(true, Lang.Tran("help-recoveryloading"));
                App.Instance.Restart();
            }

            if (accountRecoveryLock != null) accountRecoveryLock.Release();
        }

        IEnumerator ConnectToNetwork()
        {
            global::Analytics.SetOnline(false);
            while (ShouldWaitToConnect())
            {
                yield return null;
            }

            SetState(NetworkManager.NetworkState.Connecting);
            tryConnectNow = false;
            LastConnectionAttemptTime = DateTime.UtcNow;

            socialAuthProvider = ApeSocial.Platform.GetAuthTokenProvider();

            Comms.StartLogin(LoginPrefs.Start, new AuthProvider[] { cintaProvider, socialAuthProvider });
        }

        bool ShouldWaitToConnect()
        {
            if (tryConnectNow) return false;

            if (!FeatureFlags.OnlineRequired)
            {
                bool inGame = App.Instance.IsGameActive;
                if (inGame)
                {
                    return true;
                }
            }

            return DateTime.UtcNow < (this.LastConnectionAttemptTime + this.MininumConnectionAttemptWait);
        }

        IEnumerator WaitForConnection()
        {
            App app = App.Instance;

            while (!Comms.IsOnline && State == NetworkState.Connecting)
            {
                yield return null;
            }

            if (!Comms.IsOnline) yield break;

            if (!HaveDoneInitialSync)
            {
                SyncRpcCommand cmd = new SyncRpcCommand();
                Comms.GameService.Queue(cmd);
                while (cmd.CallStatus == null || cmd.CallStatus.Status == com.torvinex.network.NetworkCallStatus.WAITING || cmd.CallStatus.Status == com.torvinex.network.NetworkCallStatus.SENDING)
                {
                    yield return null;
                }
                SyncResp response = cmd.Response;
                if (response != null)
                {
                    OnBanInfo(false);

                    HaveDoneInitialSync = true;

                    bool createFreshIfLocalMissing = (LoginPrefs.Start == LoginPrefs.StartMode.TryCreateNew);
                    Logger.InfoCh("login", "Login is", LoginPrefs.Start);
                    if (createFreshIfLocalMissing && response.userProfile == null)
                    {
                        app.ProfileUtil.CreateNewPlayerIfNeeded();
                    }

                    bool replaceProfile = response.userProfile != null && (DeviceSettings.RecoverProfileFromNetwork || response.restorePending || createFreshIfLocalMissing);
                    if (replaceProfile)
                    {
                        app.ProfileUtil.LoadFromNetwork(response.userProfile);
                        DeviceSettings.RecoverProfileFromNetwork.Value = false;
                        ClearQueue();
                        LeagueRoom.SetSeenLeagueScores(null);

                        if (response.restorePending)
                        {
                            CompleteRestoreAuditCommand completeRestoreReq = new CompleteRestoreAuditCommand();
                            completeRestoreReq.SetCurrentConfig();
                            Comms.GameService.Queue(completeRestoreReq);
                        }
                    }

                    if (app.ProfileUtil.Profile == null)
                    {
                        app.ProfileUtil.LoadFromDisk();
                    }

                    PlayerProfile p = app.Profile;

                    // profile can't be null here, we just made sure it isn't
                    if (!replaceProfile)
                    {
                        if (response.userProfile!= null)
                        {
                            // check for higher high-score
                            CheckNetworkHighScoreRecovery(response.userProfile, p);
                        }
                        else
                        {
                            // look at our net clide in case we weren't given a server profile (but there may have been a network error)
                            string networkClide = Comms.Services.Authentication.Clide;
                            if (string.IsNullOrEmpty(p.ServerClide))
                            {
                                Logger.InfoCh("login", "We got a network clide for the first time", networkClide);
                                p.ServerClide = networkClide;
                            }
                            else
                            {
                                if (networkClide != p.ServerClide)
                                {
                                    // check for a wrong server clide! we didn't get a network profile but we already have one for this account
                                    CheckAccountMigratedAway(p, networkClide);
                                }
                            }
                        }
                    }

                    if (p.LeagueBossKilled)
                    {
                        RequestLeaguePromotion(p.LeagueTier + 1);
                    }

                    PlayerPrefKeys.IsHackerValue = response.isLegend;
                    PlayerPrefKeys.BlockedIAPValue = response.isIAPBlocked;

                    app.Profile.EventBus.Fire(new UserProfileReceived() { profileTo = response.userProfile });

                    if (response.leagueRoom != null)
                        LeagueRoom.ReceiveNewData(response.leagueRoom.Entries);

                    if (createFreshIfLocalMissing)
                    {
                        LoginPrefs.Start = LoginPrefs.StartMode.Normal;
                    }

                    CheckRequestLeagueRoom();

                    if (response.rewards != null && response.rewards.Length > 0)
                    {
                        var ev = new ServerRewardClaimStartEvent()
                        {
                            Rewards = response.rewards,
                            UserInitiated = false
                        };
                        app.Profile.EventBus.Fire(ev);
                    }
                    app.Profile.RecordSyncTime(DateTime.Now);
                }
            }
            SetState(NetworkManager.NetworkState.Connected);
        }

        void CheckAccountMigratedAway(PlayerProfile profile, string newNetworkClide)
        {
            string devHost = EnvLogins.Selected().host;
            string gameHost = Comms.Services.Config.NetConfig.host;

            // only to this if we're actually using the same login-provider to talk to the same server 
            if (gameHost == devHost)
            {
                Logger.WarnCh("login", "We got a new network clide. Assuming this account was recovered to another device. oldServerClide=",
                              profile.ServerClide, "newServerClide=", newNetworkClide);

                HaveDoneInitialSync = false;

                ConfirmDialog.AppendSequence(new ConfirmDialog.Parameters(
                                                 Lang.Tran("help-recoverycodes-migrationconfirm", "You've moved this account to a new device with a recovery code. This means it is no longer available to play on this device.\n\nYou can start a New Game and begin playing from scratch on this device, or contact us if this is unexpected."),
                                                 Lang.Tran("button-newgame", "New Game"),
                                                 () => {
                                                    NewPlayerUtil.DeleteProfile(true);
                                                 },
                                                 null,
                                                 "UIPrefabs/RecoveryCodeMigrationConfirm",
                                                 string.Empty));
            }
            else
            {
                Logger.InfoCh("login", "We got a new network clide. Assuming we were redirected from", devHost, "to", gameHost);
            }
        }

        void CheckNetworkHighScoreRecovery(UserProfileTO userProfileTO, PlayerProfile profile)
        {
            StatEntryTO hs = userProfileTO.Stats.Find(s => s.Stat == StatType.HIGH_SCORE);
            if (hs != null && hs.Amount > profile.Stats.Get(StatType.HIGH_SCORE))
            {
                string key = "recover-via-highscore";
                Dictionary<string, string> tokens = new Dictionary<string, string>() {
                {"ServerHighScore", StringUtils.AddCommasToLong(hs.Amount)},
                {"LocalHighScore", StringUtils.AddCommasToLong(profile.Stats.Get(StatType.HIGH_SCORE))}
            };

                BasicDialog.AppendSequence(new BasicDialog.Parameters(
                                             Lang.Tran(key, tokens, "We found an account on the server with a greater high-score ([ServerHighScore]) than on this device ([LocalHighScore]). Would you like to recover that account?"),
                                             true,
                                             new BasicDialog.Button() {
                        Text = Lang.Tran("button-recover-from-server", "Recover"),
                        IsClose = true,
                        Action = delegate(){
                            DoRecoverProfile(userProfileTO);
                        }
                    },
                                             new BasicDialog.Button() {
                        Text = Lang.Tran("button-recover-dont-recover", "Don't recover"),
                        IsClose = true
                    }
                                             ));
            }
        }

        IEnumerator ConnectedLoop()
        {
            global::Analytics.SetOnline(true);

            while (State == NetworkState.Connected)
            {
                yield return null;

                if (!Comms.IsOnline)
                {
                    SetState(NetworkState.Disconnected);
                }
                else
                {
                    ServiceAwaitingResponses();

                    if (this.Comms.Services.Authentication.IsNearExpiry())
                    {
                        Logger.InfoCh("comms", "ConnectedLoop disconnecting because auth ticket expiring soon");
                        this.Comms.Services.Disconnect(0f);
                        this.tryConnectNow = true;
                    }

                    if (HaveDoneInitialSync && NetworkRequests.Count > 0)
                    {
                        if (IsForceFlushPending || !NetworkRequests.All(isPersistedNetworkRequestThatCanWaitForDispatch))
                            FlushNetworkRequests(IsForceFlushPending);
                    }
                    IsForceFlushPending = false;

                    if (CheckForNewCMS)
                    {
                        foreach (var step in FetchNewCmsData())
                        {
                            yield return step;
                        }

                        CheckForNewCMS = false;
                    }
                }
            }
        }

        void FlushNetworkRequests(bool forceFlush)
        {
            int sendCount;
            if (forceFlush)
            {
                sendCount = NetworkRequests.Count - 1;
            }
            else
            {
                sendCount = NetworkRequests.FindLastIndex(r =>
                {
                    var persistedReq = r as IPersistedNetworkRequest;
                    return persistedReq == null || !persistedReq.ShouldWaitForDispatch();
                });
            }

            for (int i = 0; i <= sendCount; i++)
            {
                var netRequest = NetworkRequests[i];
                Comms.GameService.Queue(netRequest);
                AwaitingResponses.Add(netRequest);

                var persisted = netRequest as IPersistedNetworkRequest;
                if (persisted != null)
                {
                    persisted.MarkDispatched();
                    if (persisted.DoesSendProfile())
                    {
                        MarkLastProfileSendTime();
                    }
                }
            }
            NetworkRequests.RemoveRange(0, sendCount + 1);
        }

        void ServiceAwaitingResponses()
        {
            for (int i = 0; i < AwaitingResponses.Count; i++)
            {
                var req = AwaitingResponses[i];
                if (req.CallStatus != null)
                {
                    var status = req.CallStatus.Status;
                    if (status == com.torvinex.network.NetworkCallStatus.FINISHED || status == com.torvinex.network.NetworkCallStatus.CANCELLED)
                    {
                        AwaitingResponses.RemoveAt(i--);

                        var persistedReq = req as IPersistedNetworkRequest;
                        if (persistedReq != null)
                        {
                            transactionLog.DiscardItem(persistedReq);
                        }
                    }
                }
            }

        }

        IEnumerable FetchNewCmsData()
        {
            var cmsMgr = new CMSManager(this.Comms.CMSService);
            var regDate = DateUtils.UnixMsToDateTime(DeviceSettings.RegistrationTimestamp);
            Logger.InfoCh("config", "Starting CMS fetch DeviceSettings.RegistrationTimestamp=", regDate,
                          "(", DateTime.UtcNow - regDate, " ago)");

            cmsMgr.GetPlayerRegistrationDate = () => DeviceSettings.RegistrationTimestamp;

            var cmsFetch = cmsMgr.Fetch(this.coroutineRunner,
                                        new ConfigHandle[] { GameConfigHandler.Instance, LangConfigHandler.Instance },
                                        forceFetch: false,
                                        onConfigLoader: configLoader => {
                    if (Application.isEditor)
                    {
                        if (configLoader.ClientInfo.type == GameConfigHandler.Instance.Name)
                        {
                            App.Instance.FakeGameConfigVersionForServer = configLoader.ServerInfo.version;
                        }
                        else if (configLoader.ClientInfo.type == LangConfigHandler.Instance.Name)
                        {
                            App.Instance.FakeLangConfigVersionForServer = configLoader.ServerInfo.version;
                        }
                    }
                    App.Instance.ConfigLoader.PendingConfigLoaders.Enqueue(configLoader);
                });

            while (cmsFetch.MoveNext() && Comms.IsOnline)
            {
                yield return cmsFetch.Current;
            }
        }

        public void ClearQueue()
        {
            foreach (var cmd in NetworkRequests)
            {
                var req = cmd as IPersistedNetworkRequest;
                if (req != null)
                {
                    transactionLog.DiscardItem(req);
                }
            }
            NetworkRequests.Clear();

            foreach (var cmd in AwaitingResponses)
            {
                var req = cmd as IPersistedNetworkRequest;
                if (req != null)
                {
                    transactionLog.DiscardItem(req);
                }
            }
            AwaitingResponses.Clear();
        }

        public void ClearQueue(Predicate<IAuditCommand> predicate)
        {
            NetworkRequests.RemoveAll(req => {
                bool match = predicate == null || predicate(req);
                var persisted = req as IPersistedNetworkRequest;
                if (match && persisted != null)
                {
                    transactionLog.DiscardItem(persisted);
                }
                return match;
            });

            AwaitingResponses.RemoveAll(req => {
                bool match = predicate == null || predicate(req);
                var persisted = req as IPersistedNetworkRequest;
                if (match && persisted != null)
                {
                    transactionLog.DiscardItem(persisted);
                }
                return match;
            });
        }

        internal void ClearProfileAndMarkToLoadFromNetwork()
        {
            ClearQueue();
            // clear new profile
            NewPlayerUtil.DeleteProfileData();
            NetworkTransactionLog.WipeTransactionLog();

            DeviceSettings.RecoverProfileFromNetwork.Value = true;

            LeagueRoom.SetSeenLeagueScores(null);
        }

        public bool IsConnectingOrConnected()
        {
            return State == NetworkState.Connected || (Comms.Services.network != null && Comms.Services.network.ConnectionInfo.State == com.torvinex.network.NetworkState.CONNECTED);
        }

        public IEnumerator RunMultiCommand(List<IAuditCommand> cmds, int timeoutMs = 10000, string logChannel = "comms")
        {
            foreach (var cmd in cmds)
            {
                Logger.InfoCh(logChannel, "RunMultiCommand Starting", cmd);
                EnqueueRequest(cmd);
            }

            ForceFlushAllPending();

            var pollEndAt = DateTime.UtcNow.AddMilliseconds(timeoutMs);

            while (!cmds.All(NetworkUtil.IsFinished))
            {
                if (DateTime.UtcNow >= pollEndAt)
                {
                    foreach (var cmd in cmds)
                    {
                        if (!NetworkUtil.IsFinished(cmd))
                        {
                            Logger.LogCh(logChannel, "RunMultiCommand Timed out", cmd);
                            if (cmd.CallStatus != null)
                            {
                                cmd.CallStatus.Cancel();
                            }
                        }
                    }
                    yield break;
                }

                yield return null;
            }

            Logger.InfoCh(logChannel, "RunMultiCommand Finished");
        }

        public IEnumerator RunCommand(IAuditCommand cmd, int timeoutMs = 10000, string logChannel = "comms")
        {
            Logger.InfoCh(logChannel, "RunCommand Starting", cmd);
            EnqueueRequest(cmd);
            ForceFlushAllPending();

            var pollEndAt = DateTime.UtcNow.AddMilliseconds(timeoutMs);

            while (!NetworkUtil.IsFinished(cmd))
            {
                if (DateTime.UtcNow >= pollEndAt)
                {
                    Logger.LogCh(logChannel, "RunCommand Timed out", cmd);
                    if (cmd.CallStatus != null)
                    {
                        cmd.CallStatus.Cancel();
                    }
                    yield break;
                }

                yield return null;
            }

            Logger.InfoCh(logChannel, "RunCommand Finished", cmd);
        }
    }
}
