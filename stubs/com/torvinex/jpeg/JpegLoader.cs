// Stand-in for the maker's JPEG loader component (com.torvinex.jpeg): loads a JPEG picture into
// the UI element beside it.
using UnityEngine;

namespace com.torvinex.jpeg
{
	public class JpegLoader : MonoBehaviour
	{
		/// <summary>Loads the picture; owed by issue 13 (small UI parts).</summary>
		public void Load()
		{
			throw new System.NotImplementedException();
		}
	}
}
