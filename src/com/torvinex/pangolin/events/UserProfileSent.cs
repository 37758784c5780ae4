/*
 * Event payload carrying a UserProfileTO that was sent.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
	public struct UserProfileSent
	{
		public UserProfileTO profileTo;
	}
}
