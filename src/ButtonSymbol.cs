using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button with a translated label (ButtonObject and its LabelObject).
/// </summary>
public class ButtonSymbol : MonoBehaviour
{
	public Button ButtonObject;
	public Text LabelObject;

	private Action clickAction;
	private bool forwardingClicks;

	public Button.ButtonClickedEvent OnClick
	{
		get
		{
			return this.ButtonObject.onClick;
		}
	}

	/// <summary>
	/// The translation key of the label.
	/// </summary>
	public string TextId
	{
		set
		{
			if (this.LabelObject)
			{
				this.LabelObject.text = Lang.Tran(value);
			}
		}
	}

	/// <summary>
	/// The action a click runs, in place of the one set before; null leaves the click doing
	/// nothing.
	/// </summary>
	public void SetOnClick(Action action)
	{
		this.clickAction = action;
		if (!this.forwardingClicks)
		{
			this.ButtonObject.onClick.AddListener(this.HandleClick);
			this.forwardingClicks = true;
		}
	}

	private void HandleClick()
	{
		if (this.clickAction != null)
		{
			this.clickAction();
		}
	}
}
