namespace com.torvinex.pangolin.events
{
	/// <summary>
	/// To be used for DEBUG ONLY on events/transitions that need to check the counters list.
	/// Server is the source of truth on counters.
	/// </summary>
	public struct CheckCounters
	{
		/// <summary>
		/// Names the event or transition that asked for the counter check.
		/// </summary>
		public string Source;
	}
}
