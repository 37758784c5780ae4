// Stand-in for the Unity Ads SDK's ShowOptions (UnityEngine.Advertisements): what to call when a
// shown ad ends.
using System;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}
}
