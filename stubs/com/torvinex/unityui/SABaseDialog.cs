// Stand-in for the maker's UI framework's SABaseDialog (com.torvinex.unityui): the base of every
// dialog kept in the dialog stack (SAUIDialogs).
using UnityEngine;

namespace com.torvinex.unityui
{
	public class SABaseDialog : MonoBehaviour
	{
	}
}
