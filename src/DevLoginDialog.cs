using com.torvinex.rpc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The developers' login dialog ("UIPrefabs/DevLoginDialog"): one button for each server
/// environment; pressing one logs in there, and the profile is then taken from that server.
/// </summary>
public class DevLoginDialog : BaseDialog
{
	public const string PrefabPath = "UIPrefabs/DevLoginDialog";

	/// <summary>
	/// The button shown once for each environment, named after it; the template stays hidden.
	/// </summary>
	[SerializeField]
	private Button environmentButtonTemplate;

	private LoginManager loginManager;

	public static void Show(LoginManager loginManager)
	{
		DevLoginDialog dialog = App.Instance.RootUI.AddDialogPrefab(Resources.Load<DevLoginDialog>(PrefabPath));
		dialog.Setup(loginManager);
	}

	private void Setup(LoginManager loginManager)
	{
		this.loginManager = loginManager;
		this.environmentButtonTemplate.gameObject.SetActive(false);
		foreach (string environment in loginManager.Environments)
		{
			Button button = Instantiate(this.environmentButtonTemplate, this.environmentButtonTemplate.transform.parent, false);
			button.name = environment;
			button.gameObject.SetActive(true);
			button.GetComponentInChildren<Text>().text = environment;
			string picked = environment;
			button.onClick.AddListener(() => this.OnEnvironmentClicked(picked));
		}
		Logger.InfoCh("login", "Developer login shown");
	}

	private void OnEnvironmentClicked(string environment)
	{
		if (this.IsClosed)
		{
			return;
		}

		Logger.InfoCh("login", "Developer login to", environment);
		DeviceSettings.RecoverProfileFromNetwork.Value = true;
		this.loginManager.LoginTo(environment);
		this.Close();
	}
}
