using Activate.Unity.Util;
using Vectrosity;
using UnityEngine;

/// <summary>
/// Bullet that draws a Vectrosity line from muzzle to hit point and stays active for
/// mTracerDuration before returning to the pool.
/// </summary>
public class ProjectileBulletTracer : ProjectileBullet
{
	[SerializeField]
	protected float mTracerDuration = 0.02f;

    [SerializeField]
    protected float mLineWidth = 5f;

    [SerializeField]
    protected Material mLineMat;
    
    public static bool UPDATE_LINE_W = false;

    protected VectorLine mShooterTracer;
    protected float mElapsedTime;


    protected override void OnAwake()
    {
        mShooterTracer = new VectorLine( "ProjectileBulletTracer" , new Vector3[2], mLineMat, mLineWidth );
    }

	// Update is called once per frame
	protected virtual void Update ()
    {
		// after duration of tracer has elapsed remove
        // alternatively speed could be taken into account for
        // projectiles that move
		if( mShooterTracer.active && mElapsedTime > mTracerDuration )
		{
            mShooterTracer.active = false;
            mObjectPooler.Release( this );
		}
		else
		{
			mElapsedTime += Time.deltaTime;
        }
	}
			
    protected override void OnBulletHit(Vector3 startPos, Vector3 hitPos)
    {
        mElapsedTime = 0;

        // plot ray cast
        mShooterTracer.active = true;
        OnLinePlot( startPos, hitPos );

        // if the width option changes update the line width
        if (UPDATE_LINE_W || mUpdWidth)
        {
            float lineWidthPx = Util.WorldUnitsToPixel(mLineWidth, Camera.main, startPos);
            mShooterTracer.lineWidth = lineWidthPx;
            mUpdWidth = false;
        }

        VectorLine.SetCamera3D(Camera.main);
        mShooterTracer.Draw3D();
    }

    protected override void OnShoot( Vector3 startPos, Vector3 targetPos, float speed, Transform shooter )
    {
        // do raycast hit
        RayCastShoot( startPos, targetPos );
    }

    protected virtual void OnLinePlot( Vector3 startPos, Vector3 hitPos )
    {
        mShooterTracer.points3[0] = startPos;
        mShooterTracer.points3[1] = hitPos;
    }

    private bool mUpdWidth = true;
}
