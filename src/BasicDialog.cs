using System;
using UnityEngine;

/// <summary>
/// A message dialog with a row of buttons, queued on the App's sequence runner or shown at once.
/// </summary>
public class BasicDialog : BaseDialog
{
	/// <summary>
	/// One button: its text, the action a click runs, and whether the click also closes the
	/// dialog.
	/// </summary>
	public class Button
	{
		public string Text;
		public Action Action;
		public bool IsClose;

		public Button()
		{
		}

		public Button(string text, Action action, bool isClose)
		{
			this.Text = text;
			this.Action = action;
			this.IsClose = isClose;
		}
	}

	/// <summary>
	/// What the dialog shows. Closable lets a click outside the buttons close it.
	/// </summary>
	public class Parameters
	{
		public string Header;
		public string Body;
		public Texture2D BackgroundTexture;
		public bool Closable;
		public Button[] Buttons;

		public Parameters(string header, string body, Texture2D backgroundTexture, bool closable, params Button[] buttons)
		{
			this.Header = header;
			this.Body = body;
			this.BackgroundTexture = backgroundTexture;
			this.Closable = closable;
			this.Buttons = buttons;
		}

		public Parameters(string body, bool closable, params Button[] buttons)
			: this(null, body, null, closable, buttons)
		{
		}
	}

	/// <summary>
	/// Queues the dialog on the App's sequence runner.
	/// </summary>
	public static void AppendSequence(Parameters parameters)
	{
		throw new NotImplementedException();
	}

	public static void AppendSequence(string body, bool closable, params Button[] buttons)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Queues the dialog made from the prefab at prefabPath; onShown gets the dialog once it is
	/// open.
	/// </summary>
	public static void AppendSequence(string body, bool closable, string prefabPath, Action<BasicDialog> onShown, params Button[] buttons)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Shows the dialog at once, run by the given coroutine runner.
	/// </summary>
	public static void Show(IPangolinCoroutineRunner runner, Parameters parameters)
	{
		throw new NotImplementedException();
	}
}
