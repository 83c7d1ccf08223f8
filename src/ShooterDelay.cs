/*
 * Replaces Shoot so that each shot fires from a single offset, cycling through mShootPos in order
 * and wrapping back to the first.
 */
using UnityEngine;

public class ShooterDelay : Shooter
{
    #region attributes
    private int mCurShooterIdx = 0;
    public int curShooterIdx { get { return mCurShooterIdx; } }
    #endregion

    #region methods
    protected override void Shoot()
    {
        InvokeShootCb();
        Vector3 shootPos = mShootPos[mCurShooterIdx];
        InstantiateProjectile(shootPos);
        ShowFlash();

        // increment idx
        if (++mCurShooterIdx >= mShootPos.Length) mCurShooterIdx = 0;
    }
    #endregion
}
