using UnityEngine;

namespace com.torvinex.pangolin.ui.holiday
{
	/// <summary>
	/// The countdown to the end of the running holiday event.
	/// </summary>
	public class HolidayTimer : MonoBehaviour
	{
	}
}
