// Stand-in for the DOTween library's LoopType (DG.Tweening): how a looping tween starts its next loop.
namespace DG.Tweening
{
	public enum LoopType
	{
		Restart = 0,
		Yoyo = 1
	}
}
