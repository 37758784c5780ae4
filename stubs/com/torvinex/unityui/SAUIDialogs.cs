// Stand-in for the maker's UI framework's SAUIDialogs (com.torvinex.unityui): the stack of open
// dialogs, the last opened on top; it tells when the first opens and the last closes.
using System;
using System.Collections.Generic;

namespace com.torvinex.unityui
{
	public class SAUIDialogs
	{
		readonly List<SABaseDialog> dialogs = new List<SABaseDialog>();

		/// <summary>Raised when a dialog opens while none was open.</summary>
		public event Action FirstDialogOpened;

		/// <summary>Raised when the last open dialog closes.</summary>
		public event Action LastDialogClosed;

		/// <summary>The dialog on top, or null.</summary>
		public SABaseDialog CurrentDialog
		{
			get { return this.dialogs.Count > 0 ? this.dialogs[this.dialogs.Count - 1] : null; }
		}

		public bool HasDialog
		{
			get { return this.dialogs.Count > 0; }
		}

		/// <summary>Whether the test holds for an open dialog; they are tested from the top down.</summary>
		public bool ContainsDialog(Func<SABaseDialog, bool> test)
		{
			for (int i = this.dialogs.Count - 1; i >= 0; i--)
			{
				if (test(this.dialogs[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Puts an opened dialog on top (the root UI calls it when it opens one).</summary>
		public void Add(SABaseDialog dialog)
		{
			this.dialogs.Add(dialog);
			if (this.dialogs.Count == 1)
			{
				Action opened = FirstDialogOpened;
				if (opened != null)
				{
					opened();
				}
			}
		}

		/// <summary>Takes a closed dialog out (the root UI calls it when one closes).</summary>
		public void Remove(SABaseDialog dialog)
		{
			if (this.dialogs.RemoveAll(d => ReferenceEquals(d, dialog)) > 0 && this.dialogs.Count == 0)
			{
				Action closed = LastDialogClosed;
				if (closed != null)
				{
					closed();
				}
			}
		}
	}
}
