// Stand-in for the Unity engine's HideFlags (UnityEngine): how an object is kept out of saves
// and the editor.
using System;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontSaveInEditor = 4,
		DontSaveInBuild = 16
	}
}
