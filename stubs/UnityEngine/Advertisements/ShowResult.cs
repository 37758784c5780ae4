// Stand-in for the Unity Ads SDK's ShowResult (UnityEngine.Advertisements): how a shown ad ended.
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
