// Stand-in for the Unity engine's Graphic (UnityEngine.UI): the base of the drawn UI elements;
// holds its colour and material, draws nothing here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		Color colorValue = Color.white;

		public virtual Color color
		{
			get { return colorValue; }
			set { colorValue = value; }
		}

		static Material defaultGraphicMaterial;
		Material materialValue;

		/// <summary>The material set, or the shared default UI material as in the engine.</summary>
		public virtual Material material
		{
			get
			{
				if ((object)materialValue != null)
				{
					return materialValue;
				}
				if (defaultGraphicMaterial == null)
				{
					defaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
					defaultGraphicMaterial.name = "Default UI Material";
				}
				return defaultGraphicMaterial;
			}
			set { materialValue = value; }
		}

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}
