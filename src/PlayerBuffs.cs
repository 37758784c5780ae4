using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the timed and permanent buffs on the player. A buff counts while the server
/// time is before its end time; its bonuses come from the template it was added with.
/// </summary>
public class PlayerBuffs : IProfileComponent
{
	private readonly PlayerProfile profile;
	private readonly List<PlayerBuff> buffs = new List<PlayerBuff>();

	public PlayerBuffs(PlayerProfile profile)
	{
		this.profile = profile;
	}

	/// <summary>
	/// Buffs are added by subscriptions, so the buff is a subscription benefit lasting durationSecs
	/// from now.
	/// </summary>
	public void AddBuff(PlayerBuffTemplate template, int durationSecs)
	{
		buffs.Add(new PlayerBuff
		{
			BuffType = BuffType.SUBSCRIPTION_BENEFIT,
			EndTime = ServerTime.Instance.GetCurrentTime().AddSeconds(durationSecs),
			Template = template,
		});
		profile.EventBus.Fire(new BuffsChangedEvent());
		profile.MarkDirty();
	}

	public void RemoveBuff(PlayerBuff buff)
	{
		if (buffs.Remove(buff))
		{
			profile.EventBus.Fire(new BuffsChangedEvent());
			profile.MarkDirty();
		}
	}

	public IEnumerable<PlayerBuff> FindByTag(Tag tag)
	{
		var result = new List<PlayerBuff>();
		foreach (PlayerBuff buff in buffs)
		{
			if (buff.Template != null && Equals(buff.Template.Tag, tag))
			{
				result.Add(buff);
			}
		}
		return result;
	}

	/// <summary>
	/// The extra amount the permanent buffs add to a gain of this resource: the gain times the
	/// bonus percentage, rounded down.
	/// </summary>
	public int GetPermanentBonusResourceAmount(ResourceType type, int amount)
	{
		return amount * GetPermanentBonusForResource(type) / 100;
	}

	/// <summary>
	/// The permanent bonus on this resource, as a percentage: the sum over the buffs held now of
	/// their bonus for the premium currency, the first soft currency or XP.
	/// </summary>
	public int GetPermanentBonusForResource(ResourceType type)
	{
		DateTime now = ServerTime.Instance.GetCurrentTime();
		int percent = 0;
		foreach (PlayerBuff buff in buffs)
		{
			if (buff.Template == null || buff.EndTime <= now)
			{
				continue;
			}
			switch (type)
			{
			case ResourceType._iGC:
			case ResourceType.Premium:
			case ResourceType.HardCurrency1:
				percent += buff.Template.EndOfRacePremiumBonusPercent;
				break;
			case ResourceType._gemstones:
			case ResourceType.SoftCurrency1:
				percent += buff.Template.EndOfRaceSoftCurrency1BonusPercent;
				break;
			case ResourceType.XP:
			case ResourceType.Experience:
				percent += buff.Template.EndOfRaceXPBonusPercent;
				break;
			}
		}
		return percent;
	}

	/// <summary>
	/// 1 plus the key recharge bonuses of the buffs held at that time; 1.5 for a 50% bonus.
	/// </summary>
	public float GetKeyRechargeRateMultiplier(DateTime atTime)
	{
		int percent = 0;
		foreach (PlayerBuff buff in buffs)
		{
			if (buff.Template != null && buff.EndTime > atTime)
			{
				percent += buff.Template.KeyRechargeRateBonusPercent;
			}
		}
		return 1f + percent / 100f;
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		buffs.Clear();
		buffs.AddRange(userProfile.Buffs);
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		userProfile.Buffs = buffs.ToArray();
	}

	public void Dispose()
	{
	}
}
