using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Says the client took the restored profile, under the config versions it runs.
	/// </summary>
	public class CompleteRestoreAudit : ProtoItem
	{
		public string gameConfigVersion;
		public string langConfigVersion;
	}
}
