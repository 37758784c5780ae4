// Stand-in for the Unity engine's Camera (UnityEngine): holds its target; renders nothing here.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
		public static Camera main
		{
			get { throw new NotImplementedException(); }
		}

		public RenderTexture targetTexture { get; set; }

		public float orthographicSize { get; set; } = 5f;
	}
}
