/*
 * Projectile extension that plays one configured sound when the projectile is shot and another
 * when it hits, leaving the target point unchanged; both sounds default to SFX.NONE.
 */
using UnityEngine;

public class ProjectileExtSfx : ProjectileExtension 
{
    [SerializeField]
    private SFX mSfxShoot = SFX.NONE;

    [SerializeField]
    private SFX mSfxHit = SFX.NONE;

    public override void OnShoot( Vector3 startPos, ref Vector3 targetPos )
    {
        AudioMgrDORVAVIA.Instance.Play( mSfxShoot );
    }

    public override void OnProjectileHit( GameObject hitObj, Vector3 hitPos )
    {
        AudioMgrDORVAVIA.Instance.Play( mSfxHit );
    }
}
