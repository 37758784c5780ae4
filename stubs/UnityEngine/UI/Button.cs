// Stand-in for the Unity engine's Button (UnityEngine.UI): a click is made by calling
// onClick.Invoke(), which runs the persistent calls the prefab binds (m_OnClick, see
// UnityEngine.Events.PersistentCall), then the listeners.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}
	}
}
