using UnityEngine;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A paint scheme of a vehicle.
	/// </summary>
	public class SkinConfig
	{
		public uint id;
		/// <summary>
		/// Older string id.
		/// </summary>
		public string oldId;
		/// <summary>
		/// Translation key.
		/// </summary>
		public string name;
		/// <summary>
		/// Bit mask of the livery slots it applies to: bit n is slot n.
		/// </summary>
		public int liveries;
		public Color[] colours;
		public float brightness;
	}
}
