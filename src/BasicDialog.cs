using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message dialog with a row of buttons, queued on the App's sequence runner or shown at once.
/// </summary>
public class BasicDialog : BaseDialog
{
	/// <summary>
	/// The prefab of the dialogs queued without one of their own.
	/// </summary>
	public const string DefaultPrefabPath = "UIPrefabs/BasicDialog";

	[SerializeField]
	private Text headerText;

	[SerializeField]
	private Text bodyText;

	[SerializeField]
	private RawImage background;

	/// <summary>
	/// The button shown once for each of the parameters' buttons; the template stays hidden.
	/// </summary>
	[SerializeField]
	private ButtonSymbol buttonTemplate;

	/// <summary>
	/// The full-screen area behind the dialog: a click on it closes a closable dialog.
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Button backgroundButton;

	private Parameters parameters;

	/// <summary>
	/// Shows the texts and makes one button for each of the parameters' buttons.
	/// </summary>
	public void Setup(Parameters parameters)
	{
		this.parameters = parameters;

		this.headerText.text = parameters.Header;
		this.headerText.gameObject.SetActive(!string.IsNullOrEmpty(parameters.Header));
		this.bodyText.text = parameters.Body;
		if (parameters.BackgroundTexture != null)
		{
			this.background.texture = parameters.BackgroundTexture;
		}

		this.buttonTemplate.gameObject.SetActive(false);
		if (parameters.Buttons != null)
		{
			foreach (Button button in parameters.Buttons)
			{
				ButtonSymbol symbol = Instantiate(this.buttonTemplate, this.buttonTemplate.transform.parent, false);
				symbol.LabelObject.text = button.Text;
				Button clicked = button;
				symbol.SetOnClick(() => this.OnButtonClicked(clicked));
				symbol.gameObject.SetActive(true);
			}
		}

		this.backgroundButton.onClick.AddListener(this.OnBackgroundClicked);
		Logger.InfoCh("ui", "BasicDialog shown:", parameters.Body);
	}

	private void OnButtonClicked(Button button)
	{
		if (this.IsClosed)
		{
			return;
		}

		if (button.Action != null)
		{
			button.Action();
		}

		if (button.IsClose)
		{
			this.Close();
		}
	}

	private void OnBackgroundClicked()
	{
		if (this.parameters != null && this.parameters.Closable)
		{
			this.Close();
		}
	}

	protected override bool CanCloseFromEscKey
	{
		get
		{
			return this.parameters != null && this.parameters.Closable;
		}
	}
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
		App.Instance.SequenceRunner.QueueAppend<string, Parameters, Action<BasicDialog>>(ShowSequence, DefaultPrefabPath, parameters, null);
	}

	public static void AppendSequence(string body, bool closable, params Button[] buttons)
	{
		AppendSequence(new Parameters(body, closable, buttons));
	}

	/// <summary>
	/// Queues the dialog made from the prefab at prefabPath; onShown gets the dialog once it is
	/// open.
	/// </summary>
	public static void AppendSequence(string body, bool closable, string prefabPath, Action<BasicDialog> onShown, params Button[] buttons)
	{
		App.Instance.SequenceRunner.QueueAppend<string, Parameters, Action<BasicDialog>>(ShowSequence, prefabPath, new Parameters(body, closable, buttons), onShown);
	}

	/// <summary>
	/// Shows the dialog at once, run by the given coroutine runner.
	/// </summary>
	public static void Show(IPangolinCoroutineRunner runner, Parameters parameters)
	{
		runner.StartProfiledCoroutine("BasicDialog", ShowSequence(DefaultPrefabPath, parameters, null));
	}

	/// <summary>
	/// Opens the dialog in the stack and runs until it closes, so a queued dialog holds the queue
	/// while it is open.
	/// </summary>
	private static IEnumerator ShowSequence(string prefabPath, Parameters parameters, Action<BasicDialog> onShown)
	{
		BasicDialog prefab = ResourceCache.Load<BasicDialog>(prefabPath);
		BasicDialog dialog = App.Instance.RootUI.AddDialogPrefab(prefab);
		dialog.Setup(parameters);

		if (onShown != null)
		{
			onShown(dialog);
		}

		while (dialog.IsAliveAndOpen())
		{
			yield return null;
		}
	}
}
