// Stand-in for the DOTween library's TweenCallback (DG.Tweening): a callback with no arguments.
namespace DG.Tweening
{
	public delegate void TweenCallback();
}
