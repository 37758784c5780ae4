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
			percent += GetBonusPercent(buff.Template, type);
		}
		return percent;
	}

	/// <summary>
	/// The buff's end-of-race bonus on this resource, as a percentage: its premium bonus for the
	/// premium currency, its soft currency bonus for the first soft currency, its XP bonus for XP,
	/// and none for the others.
	/// </summary>
	public static int GetBonusPercent(PlayerBuffTemplate template, ResourceType type)
	{
		switch (type)
		{
		case ResourceType._iGC:
		case ResourceType.Premium:
		case ResourceType.HardCurrency1:
			return template.EndOfRacePremiumBonusPercent;
		case ResourceType._gemstones:
		case ResourceType.SoftCurrency1:
			return template.EndOfRaceSoftCurrency1BonusPercent;
		case ResourceType.XP:
		case ResourceType.Experience:
			return template.EndOfRaceXPBonusPercent;
		default:
			return 0;
		}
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
