// Stand-in for the maker's analytics library's AnalyticsLogger (com.torvinex.analytics): the
// base of a destination that Analytics hands each event to.
using System.Collections.Generic;

namespace com.torvinex.analytics
{
	public abstract class AnalyticsLogger
	{
		/// <summary>Takes one event with its parameters.</summary>
		public abstract void LogEvent(string eventName, Dictionary<string, object> parameters);
	}
}
