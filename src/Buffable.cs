using System.Collections.Generic;
using com.torvinex.pangolin.config;

/// <summary>
/// The buffs active on a race vehicle, and the modifiers they add up to. A buff template carries
/// invulnerability and score, cash and XP modifiers; the other modifiers have no source in the buff
/// config, so they stay at their neutral values.
/// </summary>
public class Buffable
{
	private readonly List<BuffTemplate> buffs = new List<BuffTemplate>();

	public IList<BuffTemplate> Buffs
	{
		get { return buffs; }
	}

	public bool IsInvulnerable
	{
		get { return buffs.Exists(b => b.invulnerable); }
	}

	public float DifficultyBonus
	{
		get { return 0f; }
	}

	public float DifficultyModifier
	{
		get { return 1f; }
	}

	/// <summary>
	/// The product of the buffs' cash modifiers; a buff with none (0) leaves the cash alone.
	/// </summary>
	public float CashModifier
	{
		get { return Product(b => b.cashModifier); }
	}

	/// <summary>
	/// The product of the buffs' XP modifiers; a buff with none (0) leaves the XP alone.
	/// </summary>
	public float XPModifier
	{
		get { return Product(b => b.xpModifier); }
	}

	/// <summary>
	/// The product of the buffs' score modifiers; a buff with no score modifier (0) leaves the
	/// score alone.
	/// </summary>
	public float ScoreModifier
	{
		get { return Product(b => b.scoreModifier); }
	}

	/// <summary>
	/// The product of the buffs' values of a modifier, a buff's 0 counting as none.
	/// </summary>
	private float Product(System.Func<BuffTemplate, float> modifierOf)
	{
		float modifier = 1f;
		foreach (var buff in buffs)
		{
			if (modifierOf(buff) > 0f)
			{
				modifier *= modifierOf(buff);
			}
		}
		return modifier;
	}

	public float ShotCountModifier
	{
		get { return 1f; }
	}

	public float FireRateModifier
	{
		get { return 1f; }
	}

	public int ExtraShots
	{
		get { return 0; }
	}

	public void AddBuff(BuffTemplate buff)
	{
		if (buff != null)
		{
			buffs.Add(buff);
		}
	}

	public void RemoveBuff(BuffTemplate buff)
	{
		buffs.Remove(buff);
	}

	/// <summary>
	/// The owner was hit: the buffs that last until then end.
	/// </summary>
	public void RemoveUntilHitBuffs()
	{
		buffs.RemoveAll(b => b.lifeTimeType == BuffLifetimeType.UntilPlayerHit);
	}

	public void Clear()
	{
		buffs.Clear();
	}
}
