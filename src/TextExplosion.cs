using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The burst of text ("+25") played where an amount is added.
/// </summary>
public class TextExplosion : MonoBehaviour
{
	[SerializeField] private Text label;
	[SerializeField] private float duration = 0.8f;

	/// <summary>
	/// Shows the amount as a gain, grows it and removes the burst once it has played.
	/// </summary>
	public void Setup(int amount)
	{
		if (this.label)
		{
			this.label.text = "+" + StringUtils.AddCommasToInt(amount);
		}
		this.transform.localScale = Vector3.one * 0.5f;
		this.transform.DOScale(Vector3.one, this.duration).SetEase(Ease.OutQuad).OnComplete(() =>
		{
			if (this)
			{
				Destroy(this.gameObject);
			}
		});
	}
}
