using System;
using com.torvinex.pangolin.config;

/// <summary>
/// The buffs active on a race vehicle, and the modifiers they add up to.
/// </summary>
public class Buffable
{
	public float DifficultyBonus
	{
		get { throw new NotImplementedException(); }
	}

	public float DifficultyModifier
	{
		get { throw new NotImplementedException(); }
	}

	public float CashModifier
	{
		get { throw new NotImplementedException(); }
	}

	public float ScoreModifier
	{
		get { throw new NotImplementedException(); }
	}

	public float ShotCountModifier
	{
		get { throw new NotImplementedException(); }
	}

	public float FireRateModifier
	{
		get { throw new NotImplementedException(); }
	}

	public int ExtraShots
	{
		get { throw new NotImplementedException(); }
	}

	public void AddBuff(BuffTemplate buff)
	{
		throw new NotImplementedException();
	}

	public void RemoveBuff(BuffTemplate buff)
	{
		throw new NotImplementedException();
	}
}
