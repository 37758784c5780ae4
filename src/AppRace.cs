using System.Collections;
using com.torvinex.eventbus;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// App's sibling component that starts and ends races; GameRunner is null outside a race.
/// </summary>
public class AppRace : MonoBehaviour
{
	private EventBus bus;
	private IPangolinCoroutineRunner runner;

	public GameRunner GameRunner { get; private set; }

	private bool raceRunning;

	/// <summary>
	/// Takes the bus and coroutine runner that the races run with; no race runs until one starts.
	/// </summary>
	public void Init(EventBus bus, IPangolinCoroutineRunner runner)
	{
		this.bus = bus;
		this.runner = runner;
		this.GameRunner = null;
	}

	/// <summary>
	/// Starts a race with the player's current vehicle in their league (or with App.RaceOverrides
	/// when set), spending its fuel: a key, or holiday fuel for a holiday race. Without fuel the
	/// race does not start and a shop item that covers it is offered, which starts the race once
	/// bought. The menu comes back when it ends. Nothing happens while a race runs.
	/// </summary>
	public void StartRace()
	{
		if (this.raceRunning)
		{
			return;
		}

		App app = App.Instance;
		RaceSettings settings = app.RaceOverrides ?? new RaceSettings
		{
			ScoreStat = StatType.HighScore,
			GamesPlayedStat = StatType.RACES_COMPLETED,
			LeaderboardModel = app.Network.LeagueRoom,
			UseBoosts = true,
			UseLeagueRoom = true,
			EventEnabled = true,
			ProgressMissions = true,
			SoftCurrencyResource = ResourceType._gemstones,
			MaxContinues = -1
		};
		app.RaceOverrides = null;

		ResourceType fuel = settings.HolidayConfig != null ? ResourceType._holidayFuel : ResourceType._keys;
		if (!app.Profile.Resources.SpendFuel(fuel, settings.UseBoosts))
		{
			InsufficentFundsDialog.TryPromptPurchase(settings.GetPlayerShop(app.Profile), new Resource { type = fuel, amount = 1 },
				() => { app.RaceOverrides = settings; this.StartRace(); }, null, ConfirmDialog.ShowCannotAffordWithoutGoToShopButton, settings.HolidayConfig);
			return;
		}
		this.raceRunning = true;

		// The rivals come from the league room: offline, or before the server answers, its entries
		// are filled from the cache or bots as the league menu does.
		if (settings.UseLeagueRoom && settings.LeaderboardModel == app.Network.LeagueRoom)
		{
			app.Network.LeagueRoom.StartRefresh();
		}

		// The menu's sequence runner waits while the race runs.
		settings.MainLocks.Add(app.SequenceRunner.PauseLock());

		this.runner.StartProfiledCoroutine("Race", this.RaceTask(app, settings));
	}

	private IEnumerator RaceTask(App app, RaceSettings settings)
	{
		Logger.InfoCh("Game", "Race starting");
		// The menu's dialogs go with the menu's scene; the menu opens anew when the race ends (with
		// the holiday menu over it while in holiday mode).
		foreach (Transform dialog in app.RootUI.DialogLayer)
		{
			Destroy(dialog.gameObject);
		}
		app.LoadRaceScene();
		yield return null;
		// The runner belongs to the race scene and goes with it when the menu comes back.
		this.GameRunner = new GameObject("GameRunner", typeof(GameRunner)).GetComponent<GameRunner>();

		yield return this.runner.StartProfiledCoroutine("CreateGame", this.GameRunner.CreateGame(app.Profile, this.runner, null, settings));
		yield return this.runner.StartProfiledCoroutine("RunGame", this.GameRunner.RunGame());

		Logger.InfoCh("Game", "Race ended, back to the menu");
		this.GameRunner = null;
		this.raceRunning = false;
		app.GotoMainMenu(settings, null, null);
	}
}
