// Stand-in for the DOTween library's Tween (DG.Tweening): the base of tweens and sequences.
namespace DG.Tweening
{
	public abstract class Tween
	{
		public object target;

		/// <summary>Time elapsed in the tween, loops included.</summary>
		public float fullPosition { get; set; }
	}
}
