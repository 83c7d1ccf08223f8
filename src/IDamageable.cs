using UnityEngine;

// Adding this to allow damage to be applied to this object
public interface IDamageable
{
	int hitPoints { get; }
	/// <summary>
	/// Damage is fractional while hit points are whole; each implementer decides the rounding.
	/// </summary>
	void ApplyDamage(float dmg);
}
