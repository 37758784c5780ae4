// Stand-in for the Unity engine's RectOffset (UnityEngine): the padding of a layout.
using System;

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		public int left { get; set; }

		public int right { get; set; }

		public int horizontal { get { return left + right; } }
	}
}
