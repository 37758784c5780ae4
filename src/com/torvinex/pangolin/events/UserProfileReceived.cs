/*
 * Event payload carrying a UserProfileTO that was received.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct UserProfileReceived
	{
		public UserProfileTO profileTo;
	}
}
