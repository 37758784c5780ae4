using System;
using com.torvinex.pangolin.config;

/// <summary>
/// A dialog that asks the player to confirm (or cancel) an action, such as a purchase.
/// </summary>
public class ConfirmDialog : BaseDialog
{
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
		throw new NotImplementedException();
	}

	/// <summary>
	/// Asks to confirm spending the cost on the named item.
	/// </summary>
	public static void DoConfirm(Resource cost, Action onConfirm, string itemName)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Asks to confirm with a button labelled buttonText (such as a store price) over the body
	/// text.
	/// </summary>
	public static void DoConfirm(string buttonText, Action onConfirm, Action onCancel = null, string bodyText = null)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Tells the player they cannot afford something, without a button to the shop.
	/// </summary>
	public static void ShowCannotAffordWithoutGoToShopButton()
	{
		throw new NotImplementedException();
	}
}
