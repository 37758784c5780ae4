using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A chest's icon with the value it holds.
/// </summary>
public class ChestAmountIcon : MonoBehaviour
{
	[SerializeField] private Image icon;
	[SerializeField] private Text amountLabel;

	/// <summary>
	/// The value splash's sprite stands in for the icon when the chest has one; the label shows
	/// the chest's value, hidden when it has none.
	/// </summary>
	public void Setup(ChestTemplate chest)
	{
		if (this.icon)
		{
			string sprite = string.IsNullOrEmpty(chest.ChestValueSprite) ? chest.Icon : chest.ChestValueSprite;
			ResourceCache.LoadSpriteIntoImage(sprite, this.icon);
		}
		if (this.amountLabel)
		{
			this.amountLabel.gameObject.SetActive(chest.ChestValueAmount > 0);
			this.amountLabel.text = StringUtils.AddCommasToInt(chest.ChestValueAmount);
		}
	}
}
