using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "new" badge, with an optional count.
/// </summary>
public class RoosterSymbol : MonoBehaviour
{
	/// <summary>
	/// Shows the count when there is one; optional.
	/// </summary>
	public Text CountText;

	/// <summary>
	/// Shows or hides the badge; a count above zero is written on it.
	/// </summary>
	public void Setup(bool show, int count = 0)
	{
		gameObject.SetActive(show);
		if (CountText)
		{
			CountText.gameObject.SetActive(count > 0);
			CountText.text = count > 0 ? count.ToString() : string.Empty;
		}
	}
}
