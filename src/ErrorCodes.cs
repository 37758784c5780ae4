/// <summary>
/// Codes are grouped into numeric ranges. The number, not the name, is the code, so existing values
/// must keep their numbers.
/// </summary>
public enum ErrorCode {
    /// <summary>
    /// This is the only negative value in the enum.
    /// </summary>
    UNKNOWN_ERROR               = -1,

    /// <summary>
    /// Zero is also default(ErrorCode), so an unset field reads as NO_ERROR.
    /// </summary>
    NO_ERROR                    =  0,

    // 1xx range errors
    CS_REPORT                   =  123,

    // 2xx range errors, not really errors
    OK                          = 200,
    INACTIVITY                  = 299,

    // 3xx range errors
    DISCONNECT                  = 300,
    LOAD_HOST_CONFIG_FAILED     = 301,
    
    // 4xx range errors
    FORBIDDEN                   = 403,
    /// <summary>
    /// The 4xx block reuses HTTP-style numbers where the meaning matches, such as 403 and 404.
    /// </summary>
    NOT_FOUND                   = 404,
    DUPLICATE                   = 405,
    WRONG_LOGIN_VERSION         = 406,
    MATCH_MAKING_ERROR          = 407,
    REVENGE_ERROR               = 408,
    RELOAD                      = 409,
    CONTENT_VERSION_RELOAD      = 410,
    MULTIPLE_LOGIN              = 411,
    SERVER_FORCE_RELOAD         = 412,
    SERVER_MAINTENANCE_MODE     = 413,
    CONTENT_TIME_RELOAD         = 420,

    // 5xx range errors
    ERROR                       = 500,
    RPC_ERROR_LOGIN             = 501,
    ERROR_INITING_STREAMS       = 502,
    RPC_ERROR_LOGIN_NO_RESPONSE = 503,
    NETWORK_ERROR               = 504,

    // 6xx range errors
    TIMEOUT                     = 600,
    BUSY                        = 601,

    // 10xx - in-game errors friendly for user
    CLAN_FULL                   = 1001,
    TROOPS_FULL                 = 1002,
    OUT_OF_SYNC                 = 1003,
    UNDER_ATTACK                = 1004,

    /// <summary>
    /// In-app purchase codes run from 4001 to 4011; 4000 itself is not assigned.
    /// </summary>
    IAP_PRODUCT_NOT_FOUND           = 4001, // No product with requested sku recognized in google play
    IAP_BILLING_NOT_SUPPORTED_IOS   = 4002,
    IAP_PURCHASE_PROCESS_BUSY       = 4003, // Can't start new purchase process while another one is running
    IAP_FAILED_TO_GET_PRODUCTS      = 4004,
    IAP_CONSUME_PURCHASE_ERROR      = 4005,
    IAP_VALIDATION_FAIL             = 4006,
    IAP_PURCHASE_FAIL               = 4007,
    IAP_VALIDATION_HACK             = 4008,
    IAP_BILLING_NOT_SUPPORTED_ANDROID   = 4009,
    IAP_PRICE_INVALID               = 4010, //Price received from google play or apple store is invalid
    IAP_PURCHASE_STATE_INVALID      = 4011, // purchase state in the receipt is invalid and transaction cannot be completed

    /// <summary>
    /// From here on, codes are grouped by thousands rather than by the hundreds ranges above.
    /// </summary>
    UNITY_ERROR                 = 5000,
    UNHANDLED_EXCEPTION         = 5001,
    UNIMPLEMENTED_FEATURE       = 5002,
    UNITY_ERROR_NON_FATAL       = 5003,
    /// <summary>
    /// The 6xxx block covers transport and request failures, from sockets through to payload size.
    /// </summary>
    SOCKET_CONNECTION_ERROR     = 6000,
    SOCKET_RECEIVE_ERROR        = 6001,
    SOCKET_SEND_ERROR           = 6002,
    REQUEST_ERROR               = 6003,
    FEED_ERROR                  = 6004,
    INBOX_ERROR                 = 6005,
    WWW_ERROR                   = 6006,
    AUDIT_TIME_OUT              = 6007,
    PROTOBUF_ERROR              = 6008,
    LOGSTASH_ERROR              = 6009,
    PUSH_ERROR                  = 6010,
    AUDITS_OFFLINE              = 6011,
    GW_NO_HTTP                  = 6012,
    AUDIT_ERROR                 = 6013,
    LARGE_PAYLOAD               = 6014,  // Request too large, prob related to sending fb photos or Contest feed post
    MISSING_FEATURE             = 6015,  // Tried to perform an action when we are offline

    /// <summary>
    /// The 7xxx block covers client subsystems, one number each.
    /// </summary>
    AI_ERROR                    = 7000, // AI Skillz
    GAMELOGIC_ERROR             = 7001, // Game Logic - battle (spells, deploy)
    ENTITY_ERROR                = 7002, // Entity - MovementSystem
    UI_ERROR                    = 7003, // UI - UIMenu, UIProduce etc.
    RENDER_ERROR                = 7005,
    CLAN_ERROR                  = 7004,
    CMS_ERROR                   = 7006,

    ASSET_ERROR                 = 7007,
    ACHIEVEMENT_ERROR           = 7008,
    BATTLE_RECOVERY_ERROR       = 7009,

    ENCODING_ERROR              = 7010, // Contest encoded emoji or something else that can't be sent to the server
    STREAM_ERROR                = 7011, // Catch Relay streaming errors
    HOST_CONFIG_ERROR           = 7012, // Potentially missing or corrupt bootstrap files (i.e. host_config.json)
    AUDIO_ERROR                 = 7013, // Adding missing SFXs, BGMs, or something
    TROOP_PRODUCTION_ERROR      = 7014,
    LOGIN_STATE_ERROR           = 7015,
    OBB_ERROR                   = 7016,
    NEWS_FEED_ERROR             = 7017, // Missing data or something
    SHADER_ERROR                = 7018, // Missing data or something
    CONTEST_TEMPLATE_ERROR      = 7019, // Failure in the Contest Template
    CONTEST_FEED_ERROR          = 7020, // Failure in the Contest 
    GAME_UI_PANEL_ERROR         = 7021,
    CONTEST_LEADERBOARD_ERROR   = 7022, // Failure in the Contest Leader Board Overlay
    BUILDING_UPGRADE_ERROR      = 7023,
    REPLAY_OUT_OF_SYNC          = 7024,    
    TERRITORY_WAR_ERROR         = 7025,
    BOOTSTRAP_ERROR             = 7026,
    PREFAB_SETUP_ERROR          = 7027,
    LOCAL_NOTIFICATION_ERROR    = 7028, // After Apple rejected our version
    JSON_ERROR                  = 7029, // Return from the Players Json Error
    CSV_PARSE_ERROR             = 7030,
    SMITH_PANEL_CONTENT_ERROR   = 7031,
    ANALYTIC_ERROR              = 7032, // Error sending analytics event - ie local logging
    MINE_SNAPSHOT               = 7033, // reserved when we are in non-prod and break on the C# code to check internal state
    EGL_ERROR                   = 7034,
    PVE_NODE_NOT_FOUND          = 7035,
    SAVE_CONFIG_LOCALLY         = 7036,
    JPG_LOAD_ERROR              = 7037,
    GOOGLE_PLAY_SIGN_IN_ERROR   = 7038,
    ENERGY_POPULATE_ERROR       = 7039,
    ENERGY_MISMATCH             = 7040,
    ENERGY_NOT_FOUND            = 7041,
    NEGATIVE_ENERGY             = 7042,

    /// <summary>
    /// Territory war codes continue the 7xxx sequence instead of taking a range of their own.
    /// </summary>
    TERRITORY_WAR_REQ_ERROR             = 7043,
    TERRITORY_WAR_UI_INIT_ERROR         = 7044,
    TERRITORY_WAR_TEMPLATE_NOT_FOUND    = 7045,
    TW_BATTLE_START_ERROR               = 7046,
    TW_INIT_ENERGY_ERROR                = 7047,

    TROOP_TEMPLATE_NOT_FOUND            = 7048,
    FOOTBALL_ERROR                      = 7049,
    NODE_RESOURCES                      = 7050,
    REFILL_TRAP_COST                    = 7051,
    TW_CLAN_INDEX                       = 7052,
    HOTWEEN_ERROR                       = 7053,
    ADDING_DEATH_COMPONENT              = 7054,
    DONATE_WARCHEST_ERROR               = 7055,
    WAR_WEAPON_SYMBOL                   = 7056,
    TW_NODE_POINTS_UPDATE               = 7057,
    EDIT_MODE_ERROR                     = 7058,
    VIS_LAYER_ERROR                     = 7059,
    VERT_COUNT                          = 7060,
    TROOP_PARAM_INIT                    = 7061,
    ENTITY_PARAM_TEMPLATE               = 7062,
    LEAGUE_TEMPLATE_ERROR               = 7063,
    BADGE_ERROR                         = 7064,
    INFLATE_ERROR                       = 7065,
    COMPRESSION_ERROR                   = 7066,
    OUT_OF_MEMORY                       = 7067,
    REPLAY_VERSION_ERROR                = 7068,
    HUNT_TAGS                           = 7069,
    WALK_MAP_ERROR                      = 7070,
    TIMED_BUILDING_PLACE_ERROR          = 7071,
    BUILDING_REWARD_ERROR               = 7072,
    HERO_ERROR                          = 7073,
    CLAN_TOURNAMENT_ERROR               = 7074,
    CAMP_COOLDOWN_ERROR                 = 7075,
    SKIP_CAMP_COOLDOWN_COST             = 7076,
    STREAMED_ASSET_URL_NOT_FOUND        = 7077,

    // Apex
    TAPJOY_GENERAL_ERROR                = 8000,
    TAPJOY_UNSUPPORTED_PLATFORM_ERROR   = 8001,

    // Virals
    VIRALS_GENERAL_ERROR                = 9000,

	// Game Service
	GAME_SERVICE_GENERAL_ERROR			= 10000,
    /// <summary>
    /// 10100 to 10104 form a sub-block inside the game service range for tamper detection.
    /// </summary>
    FEATURE_FLAGS						= 10100,
    BATTLE_HACKING                      = 10101,
    HACKED_APP_DETECTED                 = 10102,
    MEMORY_HACK_DETECTED                = 10103,
    SPELL_HACK_DETECTED                 = 10104,

    // Asset Manager
    ASSET_BUNDLE_ERROR                  = 11000,
    ASSET_BUNDLE_DOWNLOAD_ERROR         = 11001,
    ASSET_BUNDLE_LOAD_ERROR             = 11002,
    ASSET_BUNDLE_MANIFEST_DOWNLOAD_ERROR = 11003,
    ASSET_BUNDLE_MANIFEST_DOWNLOAD_TIMEOUT_ERROR = 11004,
    ASSET_BUNDLE_DOWNLOAD_TIMEOUT_ERROR = 11005,
    ASSET_BUNDLE_LOAD_ERROR_WILL_RETRY  = 11006,

    // Deep Linking
    DEEP_LINKING_ERROR                  = 12000,

    // Fyber
    FYBER_ERROR                         = 13000,

    // Unity Video Ads
    VIDEO_ADS_UNSUPPORTED_AD_TYPE       = 14000,
}

/// <summary>
/// This integer table is separate from the ErrorCode enum, and the same number differs between
/// them: -1 is UnityError here but UNKNOWN_ERROR there.
/// </summary>
public static class ErrorCodes {
    /// <summary>
    /// Const ints are copied into calling code at compile time, so changing a value requires
    /// callers to be rebuilt.
    /// </summary>
    public const int NotError = 0;
    public const int UnityError = -1;
    public const int Config = 2; // Access to XML config before loaded
    public const int EGL_Error = 3;
    public const int Audio = 4;
    public const int HardCrash = 5;
    public const int SessionError = 6;
    public const int WorldError = 7;
    public const int Network = 8;
    public const int SplineError = 9;
    public const int Multiplayer = 10;
    public const int AnimSequencer = 11;
    public const int UI = 12;
    public const int Mecanim = 13;
    public const int ResourceError = 14;
    public const int XpLevel = 15;
    public const int RestoreIAPFailed = 16;
    public const int PurchaseNotInProgress = 17;
    public const int MissingIAPParameters = 18;
    public const int PurchaseIncorrectSku = 19;
    public const int PurchaseValidationFailed = 20;
    public const int StartPurchaseCallFailedToStart = 21;
    public const int StartPurchaseResultNotOk = 22;
    public const int ConsumePurchaseCallFailedToStart = 22;
    public const int ConsumePurchaseResultNotOk = 23;
    public const int TransactionLogError = 24;
    public const int CannotLoadSave = 25;
    public const int CorruptSave = 26;
    public const int CounterFail = 27;
    public const int EventFailedToStart = 28;
    public const int PlayerShopError = 29;
    public const int ThisShouldntHappen = 30;
    public const int DeepLinkError = 31;
    public const int ReceiptDecodeError = 32;
    public const int BootedInThePast = 33;
    public const int AppsFlyerConversionData = 34;
    public const int PreciseLocaleFail = 35;
    public const int SocketGatewayError = 36;
    public const int AppStorePromotedPurchaseFailed = 37;
    public const int AllianceRequestCancelledFailed = 38;
    public const int AllianceJoinFailedFull = 39;
    public const int AllianceJoinFailed = 40;
    public const int ModelPoolError = 41;
    public const int RecursiveReward = 42;
    public const int NewsIdPersistenceFail = 43;
    public const int ModelPoolDoubleRelease = 44;
    public const int MissingPrefab = 45;
    public const int ErrorParsingLeagueRoomCache = 46;
    public const int InvalidVehicleFoundInGame = 47;
    public const int InvalidGameStateChange = 48;
    public const int CorruptAccountMigration = 49;
    public const int RecoveryWrongClides = 50;
    public const int AccountMigrationFailure = 51;
    public const int ErrorStartingHoliday = 52;
    public const int ErrorStartingHolidayRace = 53;
    public const int RewardTierNotFound = 54;
    public const int RewardsAlreadyClaimed = 55;
    public const int PreviousHolidayNotClaimed = 56;
    public const int TutorialObjectNotFound = 57;
}
