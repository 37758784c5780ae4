/*
 * Event payload with whether EventCurrency1 should be visible.
 */
namespace com.torvinex.pangolin.events
{
	public struct SetEventCurrency1VisibilityEvent
	{
		public bool wantVisible;
	}
}
