using DG.Tweening;
using UnityEngine;

/// <summary>
/// A pop (scale punch) animation of its GameObject.
/// </summary>
public class Pop : MonoBehaviour
{
	[SerializeField] private float duration = 0.25f;

	/// <summary>
	/// Showing activates the object and pops it up from nothing to its full size; hiding shrinks
	/// it to nothing and then deactivates it.
	/// </summary>
	public void PopBegin(bool show)
	{
		this.transform.DOKill();
		if (show)
		{
			this.gameObject.SetActive(true);
			this.transform.localScale = Vector3.zero;
			this.transform.DOScale(Vector3.one, this.duration).SetEase(Ease.OutQuad);
		}
		else
		{
			this.transform.DOScale(Vector3.zero, this.duration).SetEase(Ease.InQuad).OnComplete(() => this.gameObject.SetActive(false));
		}
	}
}
