// Stand-in for the Unity engine's UnityAction<T0> (UnityEngine.Events): a callback of one argument.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);
}
