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

	public override void Init(RootUI rootUI)
	{
		base.Init(rootUI);
		this.PlayButton.onClick.AddListener(() => App.Instance.Race.StartRace());
		this.GarageButton.SetOnClick(this.OpenGarage);
		Logger.LogCh("startup", "Main menu opened");
	}

	private void OpenGarage()
	{
		this.RootUI.AddDialogPrefab(ResourceCache.Load<GarageMenu>(GarageMenu.PrefabPath));
	}
}
