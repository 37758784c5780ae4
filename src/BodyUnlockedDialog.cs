using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player a vehicle body is unlocked.
/// </summary>
public class BodyUnlockedDialog : BaseDialog
{
	[SerializeField] private Text titleText;
	[SerializeField] private ButtonSymbol continueButton;

	/// <summary>
	/// The body shown; null before Set.
	/// </summary>
	public VehicleBodyConfig Body { get; private set; }

	/// <summary>
	/// Shows the body as unlocked; continue closes.
	/// </summary>
	public void Set(VehicleBodyConfig body)
	{
		this.Body = body;
		this.titleText.text = Lang.Tran("body-unlocked-title", "New body unlocked!");
		this.continueButton.SetOnClick(this.Close);
	}
}
