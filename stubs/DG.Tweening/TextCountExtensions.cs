// Stand-in for the text counter tween DoCountText that the game calls beside DOTween's shortcuts
// (where the maker kept it is unknown; here it sits with DOTween, DG.Tweening): a label counts from
// one number to another, each value written through a format string ("{0}" is the number).
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TextCountExtensions
	{
		public static Tweener DoCountText(this Text target, long fromValue, long endValue, float duration, string format)
		{
			long value = fromValue;
			var t = DOTween.To(() => value, x =>
			{
				value = x;
				target.text = string.Format(format, x);
			}, endValue, duration);
			t.target = target;
			return t;
		}
	}
}
