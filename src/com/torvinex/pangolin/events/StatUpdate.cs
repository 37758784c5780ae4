/*
 * Event payload with the stat type, its scope, and its new and old amounts.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

namespace com.torvinex.pangolin.events
{
	public struct StatUpdate
	{
		public StatType StatType;
		public StatScopeType TrackingScope;
		public long NewAmount;
		public long OldAmount;
	}
}
