/*
 * Adds one profile field to the persisted record it extends.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
	public class PersistedUpdateProfileAudit : BaseCommsPersistence
	{
		public UserProfileTO profile;
	}
}
