// Stand-in for the Unity engine's Text (UnityEngine.UI): a label that holds its text.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		string textValue = "";

		public virtual string text
		{
			get { return textValue; }
			set { textValue = value ?? ""; }
		}
	}
}
