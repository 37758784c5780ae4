// Stand-in for the Unity engine's Button (UnityEngine.UI): a click is made by calling
// onClick.Invoke(), which runs the listeners.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return clicked; } }

		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}
	}
}
