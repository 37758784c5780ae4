/*
 * Event payload naming the stat scope that was added.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct StatScopeAdded
	{
		public StatScopeType scope;
	}
}
