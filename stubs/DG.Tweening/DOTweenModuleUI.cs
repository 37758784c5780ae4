// Stand-in for the DOTween library's UI module DOTweenModuleUI (DG.Tweening): tweens made straight
// from the engine's UI widgets (their target is the widget).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTweenModuleUI
	{
		/// <summary>Tweens the alpha of the widget's colour, leaving red, green and blue as they are.</summary>
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
		{
			var t = DOTween.ApplyTo<Color, ColorOptions>(() => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, (start, end, f) =>
			{
				Color present = target.color;
				present.a = start.a + (end.a - start.a) * f;
				return present;
			});
			t.target = target;
			return t;
		}

		public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
		{
			var t = DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration);
			t.target = target;
			return t;
		}

		/// <summary>
		/// Types the new text over the old one: at each moment the first part of the new text, in
		/// proportion to the time passed, followed by what is left of the old text.
		/// </summary>
		public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration)
		{
			var t = DOTween.ApplyTo<string, StringOptions>(() => target.text, x => target.text = x, endValue ?? "", duration, (start, end, f) =>
			{
				int shown = Mathf.RoundToInt(end.Length * f);
				if (shown > end.Length)
				{
					shown = end.Length;
				}
				string rest = start != null && start.Length > shown ? start.Substring(shown) : "";
				return end.Substring(0, shown) + rest;
			});
			t.target = target;
			return t;
		}

		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
		{
			var t = DOTween.To(() => target.verticalNormalizedPosition, x => target.verticalNormalizedPosition = x, endValue, duration);
			t.target = target;
			return t;
		}
	}
}
