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

		public virtual Material material { get; set; }

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}
