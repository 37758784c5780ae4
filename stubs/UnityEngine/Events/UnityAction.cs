// Stand-in for the Unity engine's UnityAction (UnityEngine.Events): a callback without arguments.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
