using System;

/// <summary>
/// Health of a race vehicle or obstacle: current and maximum health, shields, and the kill.
/// </summary>
public class HealthModel
{
	public readonly Command<DamageSource> OnDeath = new Command<DamageSource>();

	public int CurrentHealth { get; set; }
	public int MaxHealth { get; set; }

	/// <summary>
	/// The shield the owner has left and had at most; 0 for an owner without a shield, as nothing
	/// in the race gives one yet.
	/// </summary>
	public int CurrentShield { get; set; }
	public int MaxShield { get; set; }

	/// <summary>
	/// The buffs of the owner; an invulnerable buff stops damage and kills that do not pierce.
	/// Null for an owner without buffs.
	/// </summary>
	public Buffable Buffs { get; set; }

	public bool IsAlive
	{
		get { return CurrentHealth > 0; }
	}

	public float HealthPercentage
	{
		get { return MaxHealth > 0 ? (float)CurrentHealth / MaxHealth : 0f; }
	}

	public float ShieldPercentage
	{
		get { return MaxShield > 0 ? (float)CurrentShield / MaxShield : 0f; }
	}

	private bool IsInvulnerable
	{
		get { return Buffs != null && Buffs.IsInvulnerable; }
	}

	/// <summary>
	/// Takes the amount off; the blow that takes the last health fires OnDeath.
	/// </summary>
	public void Damage(int amount, DamageSource source)
	{
		if (!IsAlive || IsInvulnerable || amount <= 0)
		{
			return;
		}

		CurrentHealth = Math.Max(0, CurrentHealth - amount);
		if (!IsAlive)
		{
			OnDeath.Fire(source);
		}
	}

	/// <summary>
	/// A piercing kill goes through invulnerability; a kill that takes effect fires OnDeath.
	/// </summary>
	public void Kill(DamageSource source, bool piercing)
	{
		if (!IsAlive || (!piercing && IsInvulnerable))
		{
			return;
		}

		CurrentHealth = 0;
		OnDeath.Fire(source);
	}

	public void Reset()
	{
		CurrentHealth = 0;
		MaxHealth = 0;
		CurrentShield = 0;
		MaxShield = 0;
		Buffs = null;
		OnDeath.ClearListeners();
	}
}
