using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player a drone is unlocked or has ranked up.
/// </summary>
public class DroneUnlockedDialog : BaseDialog
{
	public enum UnlockTypes
	{
		Unlocked,
		RankedUp,
	}

	[SerializeField] private Text titleText;
	[SerializeField] private Text starsText;
	[SerializeField] private ButtonSymbol continueButton;

	/// <summary>
	/// stars is the drone's new rating when it ranked up; the stars show only then. Continue
	/// closes.
	/// </summary>
	public void Set(DroneTemplate drone, UnlockTypes unlockType, int stars = 0)
	{
		bool rankedUp = unlockType == UnlockTypes.RankedUp;
		this.titleText.text = rankedUp
			? Lang.Tran("drone-rankedup-title", "Drone ranked up!")
			: Lang.Tran("drone-unlocked-title", "New drone unlocked!");
		this.starsText.gameObject.SetActive(rankedUp);
		this.starsText.text = stars.ToString();
		this.continueButton.SetOnClick(this.Close);
	}
}
