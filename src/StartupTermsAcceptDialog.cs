using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The terms dialog ("UIPrefabs/StartupTermsAcceptDialog") that App shows at startup until the
/// player accepts: its accept button sets the accepted pref and closes it.
/// </summary>
public class StartupTermsAcceptDialog : BaseDialog
{
	[SerializeField]
	private Button acceptButton;

	public Button AcceptButton
	{
		get
		{
			return this.acceptButton;
		}
	}

	private void Awake()
	{
		this.acceptButton.onClick.AddListener(this.OnAcceptClicked);
	}

	protected override void Start()
	{
		base.Start();
		Logger.LogCh("startup", "Terms dialog shown");
	}

	private void OnAcceptClicked()
	{
		if (this.IsClosed)
		{
			return;
		}

		PlayerPrefKeys.TermsAcceptedValue = true;
		Logger.LogCh("startup", "Terms accepted");
		this.Close();
	}
}
