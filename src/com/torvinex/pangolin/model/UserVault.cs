using com.torvinex.pangolin.config;
using raksha;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// The saved vault: its template, the stored resources and the race it was filled at (-1 when
	/// not filled).
	/// </summary>
	public class UserVault : ProtoItem
	{
		public string vaultTemplate;
		public Resource[] resources = new Resource[0];
		public long filledAtRaceNumber;
	}
}
