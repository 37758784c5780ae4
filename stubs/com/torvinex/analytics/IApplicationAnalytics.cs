// Stand-in for the maker's analytics library's IApplicationAnalytics (com.torvinex.analytics):
// what a game gives Analytics about itself.
namespace com.torvinex.analytics
{
	public interface IApplicationAnalytics
	{
	}
}
