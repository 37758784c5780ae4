// Stand-in for the DOTween library's VectorOptions (DG.Tweening.Plugins.Options): the options type of a tweener.
namespace DG.Tweening.Plugins.Options
{
	public struct VectorOptions
	{
	}
}
