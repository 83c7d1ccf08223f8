/*
 * Tracer variant that draws a three-point line with its middle point halfway between start and
 * hit. Each frame its alpha fades along the line, from the start colour to fully transparent at
 * the end.
 */
using Activate.Unity.Util;
using Vectrosity;
using UnityEngine;

public class ProjectileBulletTracerLong : ProjectileBulletTracer
{
    protected override void OnAwake()
    {
        mShooterTracer = new VectorLine("ProjectileBulletTracer", new Vector3[3], mLineMat, mLineWidth);
    }

     protected override void Update()
    {
        base.Update();

        Color lineCol = mShooterTracer.color;
        // For example, with duration 0.02 and 0.01 elapsed, t is 0.6 and alpha is 0.64; alpha
        // reaches 0 once elapsed time hits duration/1.2.
        float t = Mathf.Clamp01( mElapsedTime*1.2f / mTracerDuration );
        lineCol.a = 1 - t* t;

        Color col = lineCol;
        col.a = 0;
        mShooterTracer.SetColorsSmooth( new Color[]{ lineCol, col } );
    }

    protected override void OnLinePlot( Vector3 startPos, Vector3 hitPos )
    {
        mShooterTracer.points3[ 0 ] = startPos;
        mShooterTracer.points3[ 1 ] = startPos + (hitPos - startPos) * 0.5f;
        mShooterTracer.points3[ 2 ] = hitPos;
    }
}
