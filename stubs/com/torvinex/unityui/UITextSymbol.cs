// Stand-in for the maker's UI framework's UITextSymbol (com.torvinex.unityui): a UI symbol
// showing a text; here it holds the text set.
using UnityEngine;

namespace com.torvinex.unityui
{
	public class UITextSymbol : MonoBehaviour
	{
		public string Text { get; set; }
	}
}
