using com.torvinex.analytics;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// The game's application details for the analytics library.
	/// </summary>
	public class PangolinApplicationAnalytics : IApplicationAnalytics
	{
		public PangolinApplicationAnalytics()
		{
		}
	}
}
