using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's level-ups, taken from LevelEventQueue (one dialog can show several).
/// </summary>
public class LevelUpDialog : BaseDialog
{
	/// <summary>
	/// One level-up, from one level to the next.
	/// </summary>
	public class LevelEvent
	{
		public int FromLevel;
		public int ToLevel;
	}

	/// <summary>
	/// The level-ups not shown yet.
	/// </summary>
	public static readonly Queue<LevelEvent> LevelEventQueue = new Queue<LevelEvent>();

	[SerializeField] private Text levelText;
	[SerializeField] private ButtonSymbol continueButton;

	/// <summary>
	/// The level the dialog shows the player reaching; 0 before it starts.
	/// </summary>
	public int ShownLevel { get; private set; }

	/// <summary>
	/// Takes every queued level-up and shows the highest level reached; continue closes.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		while (LevelEventQueue.Count > 0)
		{
			LevelEvent levelEvent = LevelEventQueue.Dequeue();
			if (levelEvent.ToLevel > this.ShownLevel)
			{
				this.ShownLevel = levelEvent.ToLevel;
			}
		}

		this.levelText.text = Lang.Tran("levelup-title", "Level", this.ShownLevel.ToString(), "Level [Level]!");
		this.continueButton.SetOnClick(this.Close);
	}
}
