using Logic.Requirements;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A feature switch, optionally limited by a requirement.
	/// </summary>
	public class FeatureFlag
	{
		public string id;
		public bool enabled;
		public Requirement requirement;
	}
}
