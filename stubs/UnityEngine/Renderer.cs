// Stand-in for the Unity engine's Renderer (UnityEngine): holds how it would draw; draws nothing here.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public string sortingLayerName { get; set; } = "Default";

		public int sortingOrder { get; set; }

		Material sharedMaterialValue;

		/// <summary>The material set, or a blank one as a renderer loaded from an asset holds.</summary>
		public Material sharedMaterial
		{
			get
			{
				if ((object)sharedMaterialValue == null)
				{
					sharedMaterialValue = new Material(Shader.Find("Sprites/Default"));
				}
				return sharedMaterialValue;
			}
			set { sharedMaterialValue = value; }
		}
	}
}
