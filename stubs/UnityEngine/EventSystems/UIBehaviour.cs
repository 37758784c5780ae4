// Stand-in for the Unity engine's UIBehaviour (UnityEngine.EventSystems): the base of the UI
// components, with the engine's messages as overridable methods.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnRectTransformDimensionsChange()
		{
		}

		/// <summary>Enabled on an object active in the hierarchy.</summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
