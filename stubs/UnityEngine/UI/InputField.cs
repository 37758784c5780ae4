// Stand-in for the Unity engine's InputField (UnityEngine.UI): a text entry that holds its text
// and tells its listeners when the text changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		readonly OnChangeEvent changed = new OnChangeEvent();
		string textValue = "";

		public OnChangeEvent onValueChanged { get { return changed; } }

		/// <summary>The text; a new value runs the onValueChanged listeners.</summary>
		public string text
		{
			get { return textValue; }
			set
			{
				string newText = value ?? "";
				if (newText == textValue)
				{
					return;
				}
				textValue = newText;
				changed.Invoke(textValue);
			}
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}
	}
}
