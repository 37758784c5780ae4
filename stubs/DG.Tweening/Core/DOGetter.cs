// Stand-in for the DOTween library's DOGetter (DG.Tweening.Core): reads the value a tween changes.
namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
}
