// Stand-in for the Unity engine's Resources (UnityEngine): loads the game's assets by path.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			throw new NotImplementedException();
		}

		public static T Load<T>(string path) where T : Object
		{
			throw new NotImplementedException();
		}
	}
}
