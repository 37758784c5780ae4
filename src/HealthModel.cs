using System;

/// <summary>
/// Health of a race vehicle or obstacle: current and maximum health, shields, and the kill.
/// </summary>
public class HealthModel
{
	public readonly Command<DamageSource> OnDeath = new Command<DamageSource>();

	public int CurrentHealth { get; set; }
	public int MaxHealth { get; set; }

	public bool IsAlive
	{
		get { return CurrentHealth > 0; }
	}

	public float HealthPercentage
	{
		get { throw new NotImplementedException(); }
	}

	public float ShieldPercentage
	{
		get { throw new NotImplementedException(); }
	}

	/// <summary>
	/// A piercing kill goes through invulnerability; a kill that takes effect fires OnDeath.
	/// </summary>
	public void Kill(DamageSource source, bool piercing)
	{
		throw new NotImplementedException();
	}
}
