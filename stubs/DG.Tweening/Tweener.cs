// Stand-in for the DOTween library's Tweener (DG.Tweening): a tween of one value.
namespace DG.Tweening
{
	public abstract class Tweener : Tween
	{
		internal bool isFrom;

		internal Tweener()
		{
			easeType = DOTween.defaultEaseType;
		}

		/// <summary>Turns the tween around: it jumps to its end value now and runs back to the present one.</summary>
		internal abstract void SetFrom();
	}
}
