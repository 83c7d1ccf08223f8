/*
 * Scatters the aim by moving the target point to a random spot within a horizontal circle of
 * mRadius, leaving y unchanged.
 */
using UnityEngine;

public class ProjectileExtSpread : ProjectileExtension {
    [SerializeField]
    private float mRadius = 100;

	public override void OnShoot(Vector3 startPos, ref Vector3 targetPos)
	{
        Vector2 ranInCirc = Random.insideUnitCircle * mRadius;
        targetPos += new Vector3(ranInCirc.x, 0, ranInCirc.y);
	}

	public override void OnProjectileHit(GameObject hitObj, Vector3 hitPos)
	{
	}
}
