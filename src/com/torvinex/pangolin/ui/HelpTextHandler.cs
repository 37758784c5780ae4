/*
 * Listens on the app bus for help-text requests, types the text into a label over 0.85 seconds and
 * starts the pop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using com.torvinex.pangolin.events;

namespace com.torvinex.pangolin.ui
{
	public class HelpTextHandler : MonoBehaviour
	{
		public Text		HelpLabel;
		public Pop		HelpPop;

		void Start()
		{
			App.Instance.Bus.AddListener< HelpTextRequest >(OnHelpTextRequested, gameObject);
		}


		void OnHelpTextRequested(HelpTextRequest request)
		{
			if (HelpLabel != null)
			{
				// Killing running tweens stops an earlier typing animation from overwriting the
				// new text.
				HelpLabel.DOKill();
				HelpLabel.text = string.Empty;

				HelpLabel.DOText(request.text, 0.85f).SetEase(Ease.InOutQuad);

				if (HelpPop != null)
					HelpPop.PopBegin(true);
			}
		}
	}
}
