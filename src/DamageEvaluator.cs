/*
 * Scales a projectile's damage when it hits, using a rating looked up for the target's category.
 * The target's tag decides LAND or AIR, and any other tag returns with damage unchanged.
 * OnDamageRatingGet must be assigned before a hit on a recognised tag.
 */
using UnityEngine;
using System;

public class DamageEvaluator
{
	/// <summary>
	/// Indexed by (int)DMG_RATING. Slot 0 zeroes the damage and slot 2 adds 10%, so 50 damage
	/// becomes 55.
	/// </summary>
	private static float[] DMG_MULTIPLIERS = new float[]{0.0f, 1.0f, 1.1f};

	public Func<UNIT_CATEGORY, DMG_RATING> OnDamageRatingGet;

	public void OnProjectileHit(GameObject targetHit, ProjectileBase proj, Vector3 pos)
	{
		UNIT_CATEGORY targetCategory = UNIT_CATEGORY.NONE;
		string targetTag = targetHit.tag;

		if (targetTag == "UNIT_LAND")
		{
			targetCategory = UNIT_CATEGORY.LAND;
		}
		else if (targetTag == "UNIT_LAND_INFANTRY")
		{
			targetCategory = UNIT_CATEGORY.LAND;
		}
		else if (targetTag == "UNIT_STRUCTURE")
		{
			targetCategory = UNIT_CATEGORY.LAND;
		}
		else if (targetTag == "UNIT_GBAD")
		{
			targetCategory = UNIT_CATEGORY.LAND;
		}

		else if (targetTag == "UNIT_AIR")
		{
			targetCategory = UNIT_CATEGORY.AIR;
		}
		else
		{
			return;
		}

		DMG_RATING rating = OnDamageRatingGet.Invoke(targetCategory);
		// damage unit
		float multiplier = DMG_MULTIPLIERS[(int)rating];
		// Changes the projectile's own damage field in place.
		proj.damage *= multiplier;
	}

}
