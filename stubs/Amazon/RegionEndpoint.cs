// Stand-in for the AWS SDK's RegionEndpoint (Amazon): an AWS region.
namespace Amazon
{
	public class RegionEndpoint
	{
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1", "US East (N. Virginia)");

		RegionEndpoint(string systemName, string displayName)
		{
			SystemName = systemName;
			DisplayName = displayName;
		}

		public string SystemName { get; private set; }

		public string DisplayName { get; private set; }

		public override string ToString()
		{
			return SystemName;
		}
	}
}
