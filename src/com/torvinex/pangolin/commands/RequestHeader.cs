using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// The game service's request header: the config versions a persisted request was made under
	/// (empty for the other requests).
	/// </summary>
	public class RequestHeader : ProtoItem
	{
		public string gameConfigVersion;
		public string langConfigVersion;
	}
}
