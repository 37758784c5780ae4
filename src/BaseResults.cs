using UnityEngine;

/// <summary>
/// Base of the panels of the end-of-race results, shown one after the other; IsComplete turns
/// true when a panel has finished.
/// </summary>
public class BaseResults : MonoBehaviour
{
	[SerializeField]
	protected UIAnimSequence IntroSequence;

	public GameSessionModel GameSession { get; private set; }

	public bool IsComplete { get; private set; }

	public void Init(GameSessionModel gameSession)
	{
		this.GameSession = gameSession;
	}

	/// <summary>
	/// Shows the panel and plays it; playOutro also plays its outro once it is complete.
	/// </summary>
	public virtual void Activate(bool playOutro = true)
	{
		this.IsComplete = false;
		this.gameObject.SetActive(true);
		Logger.InfoCh("HUD", "Results shown:", this.GetType().Name);
		this.StartCoroutine(this.PlayTask(playOutro));
	}

	private System.Collections.IEnumerator PlayTask(bool playOutro)
	{
		if (this.IntroSequence != null)
		{
			this.IntroSequence.OnTriggerSequence();
			while (this.IntroSequence.IsPlaying())
			{
				yield return null;
			}
		}
		this.Complete();
		if (playOutro)
		{
			this.gameObject.SetActive(false);
		}
	}

	protected void Complete()
	{
		this.IsComplete = true;
	}
}
