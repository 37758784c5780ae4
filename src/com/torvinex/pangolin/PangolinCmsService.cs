using com.torvinex.cms;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// The game's CMS service, through which new config is fetched.
	/// </summary>
	public class PangolinCmsService : CmsService
	{
		public PangolinCmsService()
		{
		}
	}
}
