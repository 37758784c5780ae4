using System;
using System.Collections.Generic;
using com.torvinex.pangolin.network;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui.Login
{
	/// <summary>
	/// Lets the player pick which account a login should continue with: one button for each
	/// account, labelled with what the server told of it.
	/// </summary>
	public class AccountConflictDialog : BaseDialog
	{
		[SerializeField]
		private RawImage background;

		/// <summary>
		/// The button shown once for each account, named after its server id; the template stays
		/// hidden.
		/// </summary>
		[SerializeField]
		private ButtonSymbol accountButtonTemplate;

		public void SetBackgroundTexture(Texture2D texture)
		{
			if (texture != null)
			{
				this.background.texture = texture;
			}
		}

		/// <summary>
		/// Shows the accounts; onConflictSelected gets the one the player picks.
		/// </summary>
		public void Setup(PangolinLoginConflict[] conflicts, Action<PangolinLoginConflict> onConflictSelected)
		{
			this.accountButtonTemplate.gameObject.SetActive(false);
			foreach (PangolinLoginConflict conflict in conflicts)
			{
				string name = conflict.playerBasicInfo != null && !string.IsNullOrEmpty(conflict.playerBasicInfo.name) ? conflict.playerBasicInfo.name : conflict.clide;
				ButtonSymbol symbol = Instantiate(this.accountButtonTemplate, this.accountButtonTemplate.transform.parent, false);
				symbol.name = conflict.clide;
				symbol.LabelObject.text = Lang.Tran("accountconflict-account", new Dictionary<string, string> { { "Name", name }, { "Login", conflict.loginBy.ToString() } }, "[Name] ([Login])");
				PangolinLoginConflict picked = conflict;
				symbol.SetOnClick(() => onConflictSelected(picked));
				symbol.gameObject.SetActive(true);
			}
			Logger.InfoCh("login", "Account conflict dialog shown with", conflicts.Length, "accounts");
		}
	}
}
