// Stand-in for the AWS SDK for Unity's AWSConfigs (Amazon): the SDK's global settings.
namespace Amazon
{
	public static class AWSConfigs
	{
		public enum HttpClientOption
		{
			UnityWWW,
			UnityWebRequest
		}

		/// <summary>Which engine web client the SDK sends its requests with.</summary>
		public static HttpClientOption HttpClient { get; set; }
	}
}
