using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// Profile part for the timed and permanent buffs on the player.
/// </summary>
public class PlayerBuffs : IProfileComponent
{
	private readonly PlayerProfile profile;

	public PlayerBuffs(PlayerProfile profile)
	{
		this.profile = profile;
	}

	public void AddBuff(PlayerBuffTemplate template, int durationSecs)
	{
		throw new NotImplementedException();
	}

	public void RemoveBuff(PlayerBuff buff)
	{
		throw new NotImplementedException();
	}

	public IEnumerable<PlayerBuff> FindByTag(Tag tag)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The extra amount the permanent buffs add to a gain of this resource.
	/// </summary>
	public int GetPermanentBonusResourceAmount(ResourceType type, int amount)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The permanent bonus on this resource, as a percentage.
	/// </summary>
	public int GetPermanentBonusForResource(ResourceType type)
	{
		throw new NotImplementedException();
	}

	public float GetKeyRechargeRateMultiplier(DateTime atTime)
	{
		throw new NotImplementedException();
	}

	public void PopulateFromTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void PopulateToTO(UserProfileTO userProfile)
	{
		throw new NotImplementedException();
	}

	public void Dispose()
	{
		throw new NotImplementedException();
	}
}
