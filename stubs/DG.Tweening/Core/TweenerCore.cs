// Stand-in for the DOTween library's TweenerCore (DG.Tweening.Core): a tweener of one value, read
// through its getter when it starts and written through its setter each frame.
using System;
using DG.Tweening.Core.Easing;

namespace DG.Tweening.Core
{
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		public T2 startValue;
		public T2 endValue;
		public TPlugOptions plugOptions;
		public DOGetter<T1> getter;
		public DOSetter<T1> setter;

		/// <summary>Reads the start value from the target.</summary>
		internal Func<T2> readStart;

		/// <summary>The value to write for a start, an end and an eased share between them.</summary>
		internal Func<T2, T2, float, T1> evaluate;

		internal TweenerCore()
		{
		}

		internal override void Startup()
		{
			if (!isFrom)
			{
				startValue = readStart();
			}
		}

		internal override void Apply(float loopPosition, bool withCallbacks)
		{
			setter(evaluate(startValue, endValue, EaseManager.Evaluate(easeType, loopPosition, duration)));
		}

		internal override void SetFrom()
		{
			T2 present = readStart();
			startValue = endValue;
			endValue = present;
			isFrom = true;
			setter(evaluate(startValue, endValue, 0f));
		}
	}
}
