// Stand-in for the Unity engine's ExecuteInEditMode (UnityEngine): lets a behaviour run in the editor.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
