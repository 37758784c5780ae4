/*
 * Tab content that is told when its tab is activated or disabled.
 */
namespace com.torvinex.pangolin
{
	public interface ITabContent
	{
		void TabContentActivated();
		void TabContentDisabled();
	}
}
