using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UnityEngine.UI;

/// <summary>
/// The holiday menu ("UIPrefabs/HolidayMenu", opened by App.OpenHolidayMenu): the latest holiday
/// with its register button while registration is open and its race button while the player's
/// holiday runs. The menus stay in holiday mode while it is open; opening it checks the holiday's
/// onboarding flow.
/// </summary>
public class HolidayMenu : BaseDialog
{
	/// <summary>
	/// Registers for the holiday, spending its entry cost.
	/// </summary>
	public Button RegisterButton;

	/// <summary>
	/// Starts a race on the holiday's leaderboard.
	/// </summary>
	public Button RaceButton;

	/// <summary>
	/// The holiday shown; null when there is none.
	/// </summary>
	public HolidayConfig Holiday { get; private set; }

	public override void Init(RootUI rootUI)
	{
		base.Init(rootUI);
		this.RegisterButton.onClick.AddListener(this.OnRegisterClicked);
		this.RaceButton.onClick.AddListener(this.OnRaceClicked);
		App.Instance.Bus.AddListener<HolidayStateChange>(e => this.Refresh(), this.gameObject);
		App.Instance.Bus.Fire(new SetHolidayMode { inHolidayMode = true });
		this.Refresh();
		App.Instance.Profile.Holidays.CheckOnboardingFlows(App.Instance.Tutorial);
	}

	/// <summary>
	/// The holiday's state for the player now.
	/// </summary>
	public HolidayState State
	{
		get
		{
			PlayerProfile profile = App.Instance.Profile;
			return profile.Holidays.GetHolidayState(this.Holiday, profile.Time.GetUtcNow());
		}
	}

	private void Refresh()
	{
		this.Holiday = App.Instance.Profile.Holidays.GetLatestHoliday();
		HolidayState state = this.State;
		this.RegisterButton.gameObject.SetActive(state == HolidayState.Registration);
		this.RaceButton.gameObject.SetActive(state == HolidayState.Running);
	}

	/// <summary>
	/// Registers when the player can pay the entry cost; when short, offers a shop item that covers
	/// it and registers after buying it, or tells the player they cannot afford it.
	/// </summary>
	private void OnRegisterClicked()
	{
		PlayerProfile profile = App.Instance.Profile;
		HolidayConfig holiday = this.Holiday;
		if (this.State != HolidayState.Registration)
		{
			return;
		}
		if (!profile.Resources.CanAfford(holiday.mechanics.entryCost))
		{
			InsufficentFundsDialog.TryPromptPurchase(App.Instance.GetCurrentPlayerShop(), holiday.mechanics.entryCost,
				() => this.Register(holiday), null, ConfirmDialog.ShowCannotAffordWithoutGoToShopButton);
			return;
		}
		this.Register(holiday);
	}

	private void Register(HolidayConfig holiday)
	{
		if (App.Instance.Profile.Holidays.Register(holiday))
		{
			PangolinAnalytics.TrackHolidayRegistration(holiday);
		}
		if (this != null)
		{
			this.Refresh();
		}
	}

	/// <summary>
	/// Starts a race as the main menu's play does, scoring into the holiday's leaderboard.
	/// </summary>
	private void OnRaceClicked()
	{
		if (this.State != HolidayState.Running)
		{
			return;
		}
		PlayerProfile profile = App.Instance.Profile;
		LeaderboardModel board = profile.Holidays.LeaderboardModel;
		board.StartRefresh();
		App.Instance.RaceOverrides = new RaceSettings
		{
			ScoreStat = board.Settings.ScoreStat,
			GamesPlayedStat = StatType.RACES_COMPLETED,
			HolidayConfig = this.Holiday,
			LeaderboardModel = board,
			SoftCurrencyResource = ResourceType._holidayCurrency,
			MaxContinues = -1
		};
		App.Instance.Race.StartRace();
	}

	/// <summary>
	/// Leaving the menu leaves holiday mode.
	/// </summary>
	public override void Close()
	{
		if (!this.IsClosed)
		{
			App.Instance.Bus.Fire(new SetHolidayMode { inHolidayMode = false });
		}
		base.Close();
	}
}
