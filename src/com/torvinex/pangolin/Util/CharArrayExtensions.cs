/*
 * Appends a Vector3 to a CharArray as (x,y,z), writing each component with numDecimals decimals,
 * and returns the same CharArray so calls can be chained.
 */
using TorviNex;
using UnityEngine;

namespace com.torvinex.pangolin.util {
	public static class CharArrayExtensions
	{
		public static CharArray Write(this CharArray log, Vector3 vec, int numDecimals = 3)
		{
			log.Write('(');
			log.WriteRaw(vec.x, numDecimals);
			log.Write(',');
			log.WriteRaw(vec.y, numDecimals);
			log.Write(',');
			log.WriteRaw(vec.z, numDecimals);
			log.Write(')');
			return log;
		}
	}
}
