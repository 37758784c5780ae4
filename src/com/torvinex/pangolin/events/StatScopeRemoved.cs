/*
 * Event payload naming the stat scope that was removed.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct StatScopeRemoved
	{
		public StatScopeType scope;
	}
}
