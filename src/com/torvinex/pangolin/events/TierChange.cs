/*
 * Event payload carrying the signed change in tier as TierDelta.
 */
namespace com.torvinex.pangolin.events
{
	public struct TierChange
	{
		public int TierDelta;
	}
}
