// Stand-in for the DOTween library's DOTween (DG.Tweening): the tween manager.
using System.Collections.Generic;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> playing = new List<Tween>();

		/// <summary>The tweens now playing, or null when none is, as DOTween answers.</summary>
		public static List<Tween> PlayingTweens()
		{
			return playing.Count == 0 ? null : new List<Tween>(playing);
		}
	}
}
