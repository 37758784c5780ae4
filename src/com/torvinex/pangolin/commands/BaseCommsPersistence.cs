using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The saved form of a queued request, kept in the network transaction log until it is
	/// answered.
	/// </summary>
	public class BaseCommsPersistence : ProtoItem
	{
		/// <summary>
		/// The config versions the request was made under (IPersistedNetworkRequest.GameConfigVersion
		/// and LangConfigVersion), kept with it.
		/// </summary>
		public string gameConfigVersion;
		public string langConfigVersion;
	}
}
