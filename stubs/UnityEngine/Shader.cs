// Stand-in for the Unity engine's Shader (UnityEngine): a shader known by name.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		Shader(string name)
		{
			this.name = name;
		}

		public static Shader Find(string name)
		{
			return new Shader(name);
		}
	}
}
