/*
 * Shows one boost template's image and tints the listed graphics with the template's background
 * colour. Setup stores the template and calls Refresh, which RaceBoostDisplay also calls.
 */
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HUD.RaceBoost
{
	public class RaceBoostCard : MonoBehaviour
	{
		[SerializeField] private Image boostImage;
		[SerializeField] private Graphic[] boostRecoloureds;

		internal RaceBoostTemplate template;
		
		public void Setup(RaceBoostTemplate template)
		{
			Logger.InfoCh("RaceBoost", "RaceBoostCard.Setup");
			this.template = template;

			Refresh();
		}

		internal void Refresh()
		{
			
			if (boostImage)
			{
				ResourceCache.LoadSpriteIntoImage(template.image, boostImage, ResourceCache.Scope.Permanent);
			}

			// The colour is stored without '#', so one is prefixed: "FF8800" becomes "#FF8800". If
			// parsing fails, the graphics keep their colours.
			if (boostRecoloureds != null && ColorUtility.TryParseHtmlString("#" + template.backgroundColour, out var backgroundColour))
			{
				foreach (Graphic boostRecoloured in boostRecoloureds)
				{
					if (boostRecoloured)
					{
						boostRecoloured.color = backgroundColour;
					}
				}
			}
		}
	}
}
