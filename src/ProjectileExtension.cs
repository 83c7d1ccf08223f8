/*
 * Base for add-on components that hook a projectile's shoot and hit; Awake finds the
 * ProjectileBase on the same object.
 */
using UnityEngine;

public abstract class ProjectileExtension : MonoBehaviour {
	protected ProjectileBase mProjBase;

	private void Awake() {
		mProjBase = GetComponent<ProjectileBase>();
		if(mProjBase == null) {
			Debug.LogError("Projectile Base is Missing!");
		}
	}

	public abstract void OnShoot(Vector3 startPos, ref Vector3 targetPos);

	public abstract void OnProjectileHit(GameObject hitObj, Vector3 hitPos);
}
