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
		get
		{
			float modifier = 1f;
			foreach (var buff in buffs)
			{
				if (buff.cashModifier > 0f)
				{
					modifier *= buff.cashModifier;
				}
			}
			return modifier;
		}
	}

	/// <summary>
	/// The product of the buffs' XP modifiers; a buff with none (0) leaves the XP alone.
	/// </summary>
	public float XPModifier
	{
		get
		{
			float modifier = 1f;
			foreach (var buff in buffs)
			{
				if (buff.xpModifier > 0f)
				{
					modifier *= buff.xpModifier;
				}
			}
			return modifier;
		}
	}

	/// <summary>
	/// The product of the buffs' score modifiers; a buff with no score modifier (0) leaves the
	/// score alone.
	/// </summary>
	public float ScoreModifier
	{
		get
		{
			float modifier = 1f;
			foreach (var buff in buffs)
			{
				if (buff.scoreModifier > 0f)
				{
					modifier *= buff.scoreModifier;
				}
			}
			return modifier;
		}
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
