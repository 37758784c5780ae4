using System;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player buff's icon with the boost it gives.
/// </summary>
public class ResourceBoostSymbol : MonoBehaviour
{
	[SerializeField] private Image icon;
	[SerializeField] private Text boostLabel;

	/// <summary>
	/// Shows the buff's tag icon and its largest end-of-race or key recharge bonus as a percentage.
	/// </summary>
	public void Set(PlayerBuffTemplate buff)
	{
		if (this.icon && buff.Tag != null)
		{
			ResourceCache.LoadSpriteIntoImage(buff.Tag.icon, this.icon);
		}
		if (this.boostLabel)
		{
			int percent = Math.Max(Math.Max(buff.EndOfRacePremiumBonusPercent, buff.EndOfRaceSoftCurrency1BonusPercent),
				Math.Max(buff.EndOfRaceXPBonusPercent, buff.KeyRechargeRateBonusPercent));
			string text = NumberUtil.TranMultiplierAsBonusPercent(1f + percent / 100f);
			this.boostLabel.gameObject.SetActive(text != null);
			this.boostLabel.text = text;
		}
	}
}
