using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The name dialog ("UIPrefabs/NameChange") that App opens over the main menu while the profile
/// has no name: the confirm button sets the typed name, trimmed, on the profile and closes it.
/// An empty name is not taken.
/// </summary>
public class NameChangeDialog : BaseDialog
{
	[SerializeField]
	private InputField nameInput;

	[SerializeField]
	private ButtonSymbol confirmButton;

	public InputField NameInput
	{
		get
		{
			return this.nameInput;
		}
	}

	public ButtonSymbol ConfirmButton
	{
		get
		{
			return this.confirmButton;
		}
	}

	public override void Init(RootUI rootUI)
	{
		base.Init(rootUI);
		this.nameInput.text = App.Instance.Profile.Name;
		this.confirmButton.SetOnClick(this.OnConfirmClicked);
		Logger.LogCh("startup", "Name dialog shown");
	}

	private void OnConfirmClicked()
	{
		string name = this.nameInput.text.Trim();
		if (this.IsClosed || name.Length == 0)
		{
			return;
		}

		PlayerProfile profile = App.Instance.Profile;
		profile.SetNameAndProfileImage(name, profile.ProfileImage);
		Logger.LogCh("startup", "Name set:", name);
		this.Close();
	}
}
