/*
 * A projectile extension that keeps a ground shadow under the projectile. Start moves the shadow
 * into a shared container, lays it flat and records its base scale. OnShoot places the shadow at
 * the launch point, clamps it to the surface and activates it. Each LateUpdate keeps the shadow's
 * height but copies the projectile's x and z. When the flags are set, it also turns the shadow to
 * the projectile's heading and shrinks it with height.
 */
using UnityEngine;

public class ProjectileExtShadow : ProjectileExtension {
	[SerializeField]
	private SurfaceClamp mShadow;

	[Tooltip("Y world units for shadow to start appearing")]
	[SerializeField]
	private float mYThreshold = 400;
	[SerializeField]
	private bool mScaleToHeight;
	[SerializeField]
	private bool mOrientToMissle;

	private Renderer mShadowRenderer;
	private Vector3 mShadowScale = Vector3.one;

	private void Start() {
		Transform shadowTrans = mShadow.transform;
		Util.GameObjectContainerAdd("ShadowsProjectile", shadowTrans, null);
		shadowTrans.rotation = Quaternion.Euler(90, 0, 0);
		mShadowScale = shadowTrans.localScale;
		mShadowRenderer = shadowTrans.GetComponent<Renderer>();
	}

	private void OnDisable() {
		if (mShadow != null) {
			mShadow.gameObject.SetActive(false);
		}
	}

	public override void OnShoot(Vector3 startPos, ref Vector3 targetPos)
	{
		mShadow.transform.position = startPos;
		mShadow.PosClamp(true);
		mShadow.gameObject.SetActive(true);
	}

	public override void OnProjectileHit(GameObject hitObj, Vector3 hitPos)
	{
	}

	private void LateUpdate() {
		Vector3 shadowPos = mProjBase.transform.position;
        // Keeps the surface height set by the clamp at shoot time.
        shadowPos.y = mShadow.transform.position.y;
		mShadow.transform.position = shadowPos;
		if(mOrientToMissle)
			OrientToMissle();
		if(mScaleToHeight)
			ScaleToHeight(shadowPos.y);
    }

	private void OrientToMissle() {
        Vector3 missleRot = mProjBase.transform.rotation.eulerAngles;
        // Copies only yaw; the fixed 90 degree pitch keeps the shadow flat.
        mShadow.transform.rotation = Quaternion.Euler(90, missleRot.y, 0);
	}

	private void ScaleToHeight(float posYCur) {
        // Measures the projectile's height above the shadow; e.g. with threshold 400, a distance
        // of 100 gives factor 0.75 and any distance over 400 gives 0.
        float yDist = Mathf.Abs(posYCur - mProjBase.transform.position.y);
        float scaleFac = 0;
        if(yDist <= mYThreshold) {
            scaleFac = 1f - yDist / mYThreshold;
        }
		mShadow.transform.localScale = new Vector3(mShadowScale.x * scaleFac, 1, mShadowScale.z * scaleFac);
		// Hides the shadow once it shrinks below 5 percent, which with threshold 400 means more
		// than 380 units up.
		mShadowRenderer.enabled = scaleFac > 0.05f;
	}

}
