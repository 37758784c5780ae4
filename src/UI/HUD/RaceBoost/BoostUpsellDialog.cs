using System;
using com.torvinex.pangolin.config;

namespace UI.HUD.RaceBoost
{
	/// <summary>
	/// Offers the shop items that sell a race boost the player has none of.
	/// </summary>
	public class BoostUpsellDialog : BaseDialog
	{
		public void Setup(ShopItemTemplate[] upsells, string raceBoostId)
		{
			throw new NotImplementedException();
		}
	}
}
