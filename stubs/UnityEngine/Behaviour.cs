// Stand-in for the Unity engine's Behaviour (UnityEngine): a component that can be switched off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		/// <summary>Switching a script on or off on an active object sends it OnEnable or OnDisable.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				EngineRuntime.EnabledChanged(this);
			}
		}

		/// <summary>Enabled, on an object active in the hierarchy.</summary>
		public bool isActiveAndEnabled
		{
			get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}
}
