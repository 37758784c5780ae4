using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UI.Vault;
using UnityEngine.UI;

/// <summary>
/// The main menu ("UIPrefabs/MainMenu"), the dialog at the bottom of the stack between races.
/// </summary>
public class MainMenu : BaseDialog
{
	/// <summary>
	/// Starts a race with the current vehicle.
	/// </summary>
	public Button PlayButton;

	/// <summary>
	/// Opens the garage.
	/// </summary>
	public ButtonSymbol GarageButton;

	/// <summary>
	/// Opens the daily missions with their progress and the star rank.
	/// </summary>
	public Button MissionsButton;

	/// <summary>
	/// Opens the holiday menu; it carries the event badge (NotifyEventUI).
	/// </summary>
	public Button EventButton;

	/// <summary>
	/// Opens the league menu: the league room and the global leaderboard.
	/// </summary>
	public Button LeagueButton;

	/// <summary>
	/// Opens the vault menu.
	/// </summary>
	public Button VaultButton;

	/// <summary>
	/// Opens the shop; it carries the new-offer badge (ShopSpecialOfferNotificationSwitcher).
	/// </summary>
	public Button ShopButton;

	/// <summary>
	/// The icon of the video offer made as the menu opens, shown until the offer's time is up.
	/// </summary>
	public VideoNotification VideoNotification;

	public override void Init(RootUI rootUI)
	{
		base.Init(rootUI);
		this.PlayButton.onClick.AddListener(() => App.Instance.Race.StartRace());
		this.GarageButton.SetOnClick(this.OpenGarage);
		this.MissionsButton.onClick.AddListener(App.Instance.OpenMissionsMenu);
		this.EventButton.onClick.AddListener(App.Instance.OpenHolidayMenu);
		this.LeagueButton.onClick.AddListener(this.OpenLeague);
		this.VaultButton.onClick.AddListener(() => VaultMenu.OpenVaultMenu(VaultDisplayMode.Normal));
		this.ShopButton.onClick.AddListener(() => App.Instance.OpenShopMenu("main_menu"));
		App.Instance.Bus.AddListener<AdEventEvent>(e => this.VideoNotification.Set(e.VideoEntry), this.gameObject);
		Logger.LogCh("startup", "Main menu opened");
	}

	private void OpenGarage()
	{
		this.RootUI.AddDialogPrefab(ResourceCache.Load<GarageMenu>(GarageMenu.PrefabPath));
	}

	private void OpenLeague()
	{
		this.RootUI.AddDialogPrefab(ResourceCache.Load<LeagueViewDialog>("UIPrefabs/LeagueViewMenu")).PlayAnims();
	}

	/// <summary>
	/// Counts the video offer down, and hides its icon once its time is up.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		VideoEntryTO offer = this.VideoNotification.ActiveEvent;
		if (offer != null)
		{
			this.VideoNotification.SetActive(offer.UnixEventEndSecs > DateUtils.DateTimeToUnixSecs(App.Instance.Profile.Time.GetUtcNow()));
			this.VideoNotification.SetTimer(this.VideoNotification.GetTimeRemaining());
		}
	}
}
