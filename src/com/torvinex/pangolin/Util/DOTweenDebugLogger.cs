/*
 * Debug helpers that append DOTween state to a CharArray. Both methods are Conditional on DEBUG,
 * so calls to them are removed when that symbol is undefined. LogTweens writes only the number of
 * playing tweens, and 0 when the list is null.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections.Generic;
using UnityEngine;
using TorviNex;
namespace com.torvinex.pangolin.Util {
	public class DOTweenDebugLogger {

		[System.Diagnostics.Conditional("DEBUG")]
		static void LogTweenLine (CharArray log, Tween tween, int indent) {
			var unityObject = tween.target as Object;
			log.Write('\n'); for (int i = 0; i < indent; ++i) { log.Write('\t'); }
			// Beyond ten levels of indentation an ellipsis is written instead of the tween
			// details.
			if (indent > 10) {
				log.Write("...");
				return;
			}

			log.Write("Sequence");
			if (unityObject) {
				log.Write(' ').Write(unityObject.name);
            }
			log.Write(" @ ").WriteRaw(tween.fullPosition);
        }

		[System.Diagnostics.Conditional("DEBUG")]
		public static void LogTweens (CharArray log) {
			List<Tween> playingTweens = DOTween.PlayingTweens();
			log.Write(" num tweens playing:").WriteRaw(playingTweens != null ? playingTweens.Count : 0, 0);
		}
    }
}
