// Stand-in for the Unity engine's Image (UnityEngine.UI): shows a sprite; holds its sprite and
// fill amount.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }

		/// <summary>The filled part, from 0 to 1.</summary>
		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}
}
