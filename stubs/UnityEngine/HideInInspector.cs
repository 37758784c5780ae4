// Stand-in for the Unity engine's HideInInspector (UnityEngine): hides a field from the editor's inspector.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
