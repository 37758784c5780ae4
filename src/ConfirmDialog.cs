using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog that asks the player to confirm (or cancel) an action, such as a purchase.
/// </summary>
public class ConfirmDialog : BaseDialog
{
	/// <summary>
	/// The prefab of the confirmations asked without one of their own.
	/// </summary>
	public const string DefaultPrefabPath = "UIPrefabs/ConfirmDialog";

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text bodyText;

	[SerializeField]
	private ButtonSymbol confirmButton;

	[SerializeField]
	private ButtonSymbol cancelButton;

	private Parameters parameters;

	/// <summary>
	/// Shows the texts; confirm runs OnConfirm and cancel (or Escape) runs OnCancel, and either
	/// closes the dialog.
	/// </summary>
	public void Setup(Parameters parameters)
	{
		this.parameters = parameters;

		this.titleText.text = parameters.Title;
		this.titleText.gameObject.SetActive(!string.IsNullOrEmpty(parameters.Title));
		this.bodyText.text = parameters.Body;
		this.confirmButton.LabelObject.text = parameters.ConfirmText;
		this.confirmButton.SetOnClick(this.OnConfirmClicked);
		this.cancelButton.SetOnClick(this.Close);
	}

	private void OnConfirmClicked()
	{
		if (this.IsClosed)
		{
			return;
		}

		Action onConfirm = this.parameters.OnConfirm;
		// The confirm answer is given, so closing no longer cancels.
		this.parameters.OnCancel = null;
		this.Close();
		if (onConfirm != null)
		{
			onConfirm();
		}
	}

	/// <summary>
	/// Any close but the confirm button's cancels.
	/// </summary>
	public override void Close()
	{
		if (this.IsClosed)
		{
			return;
		}

		Action onCancel = this.parameters != null ? this.parameters.OnCancel : null;
		base.Close();
		if (onCancel != null)
		{
			onCancel();
		}
	}

	protected override bool CanCloseFromEscKey
	{
		get
		{
			return true;
		}
	}
	/// <summary>
	/// What the dialog shows and what its buttons run; prefabPath picks the dialog's prefab.
	/// </summary>
	public class Parameters
	{
		public string Body;
		public string ConfirmText;
		public Action OnConfirm;
		public Action OnCancel;
		public string PrefabPath;
		public string Title;

		public Parameters(string body, string confirmText, Action onConfirm, Action onCancel, string prefabPath, string title = null)
		{
			this.Body = body;
			this.ConfirmText = confirmText;
			this.OnConfirm = onConfirm;
			this.OnCancel = onCancel;
			this.PrefabPath = prefabPath;
			this.Title = title;
		}
	}

	/// <summary>
	/// Queues the dialog on the App's sequence runner.
	/// </summary>
	public static void AppendSequence(Parameters parameters)
	{
		App.Instance.SequenceRunner.QueueAppend(ShowSequence, parameters);
	}

	/// <summary>
	/// Opens the dialog in the stack and runs until it closes, so the queue waits for the answer.
	/// </summary>
	private static IEnumerator ShowSequence(Parameters parameters)
	{
		string prefabPath = string.IsNullOrEmpty(parameters.PrefabPath) ? DefaultPrefabPath : parameters.PrefabPath;
		ConfirmDialog dialog = App.Instance.RootUI.AddDialogPrefab(ResourceCache.Load<ConfirmDialog>(prefabPath));
		dialog.Setup(parameters);

		while (dialog.IsAliveAndOpen())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Asks to confirm spending the cost on the named item. When the player is short of the cost,
	/// the insufficient-funds dialog offers a shop item that covers it instead, and buying that
	/// item goes on to onConfirm; with no such item the player is told they cannot afford it.
	/// </summary>
	public static void DoConfirm(Resource cost, Action onConfirm, string itemName)
	{
		if (cost != null && !App.Instance.Profile.Resources.CanAfford(cost))
		{
			InsufficentFundsDialog.TryPromptPurchase(App.Instance.GetCurrentPlayerShop(), cost, onConfirm, null, ShowCannotAffordWithoutGoToShopButton);
			return;
		}

		string body = itemName;
		if (cost != null)
		{
			var replacements = new Dictionary<string, string>
			{
				{ "Item", itemName },
				{ "Cost", StringUtils.AddCommasToInt(cost.amount) + " " + GameConfigHandler.Instance.GetResourceName(cost.type) },
			};
			body = Lang.Tran("confirm-purchase-body", replacements, "Buy [Item] for [Cost]?");
		}
		AppendSequence(new Parameters(body, Lang.Tran("button-buy", "Buy"), onConfirm, null, DefaultPrefabPath));
	}

	/// <summary>
	/// Asks to confirm with a button labelled buttonText (such as a store price) over the body
	/// text.
	/// </summary>
	public static void DoConfirm(string buttonText, Action onConfirm, Action onCancel = null, string bodyText = null)
	{
		AppendSequence(new Parameters(bodyText, buttonText, onConfirm, onCancel, DefaultPrefabPath));
	}

	/// <summary>
	/// Tells the player they cannot afford something, without a button to the shop.
	/// </summary>
	public static void ShowCannotAffordWithoutGoToShopButton()
	{
		AppendSequence(new Parameters(Lang.Tran("cannot-afford-body", "You cannot afford this yet."), Lang.Tran("ok", "OK"), null, null, DefaultPrefabPath, Lang.Tran("cannot-afford-title", "Not enough currency")));
	}
}
