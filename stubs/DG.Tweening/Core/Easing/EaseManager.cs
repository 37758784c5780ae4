// Stand-in for the DOTween library's EaseManager (DG.Tweening.Core.Easing): the easing curves.
using System;

namespace DG.Tweening.Core.Easing
{
	internal static class EaseManager
	{
		/// <summary>The eased share (0 at the start, 1 at the end) of a time within a duration.</summary>
		internal static float Evaluate(Ease ease, float time, float duration)
		{
			if (duration <= 0f)
			{
				return 1f;
			}
			float t = time / duration;
			if (t < 0f) t = 0f;
			if (t > 1f) t = 1f;
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return -t * (t - 2f);
				case Ease.InOutQuad:
					return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InOutCubic:
					if (t < 0.5f)
					{
						return 4f * t * t * t;
					}
					float u = 2f * t - 2f;
					return 0.5f * u * u * u + 1f;
				case Ease.InExpo:
					return t == 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
				default:
					throw new ArgumentOutOfRangeException("ease", ease, "Unknown ease");
			}
		}
	}
}
