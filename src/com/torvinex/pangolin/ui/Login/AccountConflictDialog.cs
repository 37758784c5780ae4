using System;
using com.torvinex.pangolin.network;
using UnityEngine;

namespace com.torvinex.pangolin.ui.Login
{
	/// <summary>
	/// Lets the player pick which account a login should continue with.
	/// </summary>
	public class AccountConflictDialog : BaseDialog
	{
		public void SetBackgroundTexture(Texture2D texture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows the accounts; onConflictSelected gets the one the player picks.
		/// </summary>
		public void Setup(PangolinLoginConflict[] conflicts, Action<PangolinLoginConflict> onConflictSelected)
		{
			throw new NotImplementedException();
		}
	}
}
