using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player a transformation vehicle is available.
/// </summary>
public class TransformUnlockedDialog : BaseDialog
{
	[SerializeField] private Text titleText;
	[SerializeField] private Text nameText;
	[SerializeField] private ButtonSymbol continueButton;

	/// <summary>
	/// Shows the vehicle's name; continue closes.
	/// </summary>
	public void Set(VehicleTemplate vehicle)
	{
		this.titleText.text = Lang.Tran("transform-unlocked-title", "New transformation!");
		this.nameText.text = Lang.Tran(vehicle.name);
		this.continueButton.SetOnClick(this.Close);
	}
}
