// Stand-in for the Unity engine's Camera (UnityEngine): holds its target; renders nothing here.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
		public static Camera main
		{
			get
			{
				// No tags here: the first enabled camera in the scene, null when there is none.
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		public RenderTexture targetTexture { get; set; }

		public float orthographicSize { get; set; } = 5f;
	}
}
