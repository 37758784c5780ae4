using UnityEngine;

namespace MelvaRa
{
	/// <summary>
	/// The iOS stereo: switches between the music inputs (iSAStereoInput) and drives the stereo
	/// view (iStereoUI).
	/// </summary>
	public class SAStereo : MonoBehaviour
	{
		/// <summary>
		/// Creates the stereo on a new GameObject of its own.
		/// </summary>
		public static SAStereo CreateInstance()
		{
			var go = new GameObject("SAStereo", typeof(SAStereo));
			return go.GetComponent<SAStereo>();
		}
	}
}
