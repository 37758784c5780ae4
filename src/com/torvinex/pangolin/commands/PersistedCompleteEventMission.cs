/*
 * Stores an event id, a mission id and a profile for persistence.
 */
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
	public class PersistedCompleteEventMission : BaseCommsPersistence
	{
		public string eventId;
		public string missionId;
		public UserProfileTO profile;
	}
}
