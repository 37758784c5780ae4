using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The saved form of UpdateLeagueRoomRpcCommand: the wanted tier's id.
	/// </summary>
	public class PersistedUpdateLeagueRoom : BaseCommsPersistence
	{
		public string wantedTier;
		public bool beingPromoted;
		public UserProfileTO profile;
	}
}
