// Stand-in for the DOTween library's TweenerCore (DG.Tweening.Core): a tweener of one value.
namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tween
	{
	}
}
