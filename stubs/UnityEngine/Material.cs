// Stand-in for the Unity engine's Material (UnityEngine): holds the textures, colours and vectors
// set on it; nothing is drawn here.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
		}

		public void SetTexture(string name, Texture value)
		{
			properties[name] = value;
		}

		public void SetColor(string name, Color value)
		{
			properties[name] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			properties[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			properties[name] = value;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (KeyValuePair<string, object> property in mat.properties)
			{
				properties[property.Key] = property.Value;
			}
		}
	}
}
