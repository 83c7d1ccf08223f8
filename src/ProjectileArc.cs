using UnityEngine;
/// <summary>
/// Missile that follows a ballistic arc under mGravity and reaches targetPos after distance/speed
/// seconds.
/// </summary>
public class ProjectileArc : ProjectileMissle
{
	[SerializeField]
	private float mGravity = -9.81f;

	private float mElapsedTime;
	private Vector3 mVelInitial = Vector3.zero;
	private Vector3 mPrev = Vector3.zero;
	
	private Vector3 mStartPos = Vector3.zero;
	
	protected override void OnShoot( Vector3 startPos, Transform target, float speed, ref Vector3 targetPos, Transform shooter)
	{
		// determine center transform of what is hit
      targetPos = target.GetComponent<Collider>().bounds.center;
	}
	
	protected override void OnShoot( Vector3 startPos, Vector3 targetPos, float speed, Transform shooter )
	{
		Vector3 targetVel = (targetPos - startPos).normalized*speed;
		
		mStartPos = startPos;
		
		float distanceToTarget = Vector3.Distance( targetPos, mStartPos );
		float timeToTarget = distanceToTarget/ speed;

        // calculate velocity and initial velocity should be separate
        mVelInitial = targetVel;
        // Picks vertical speed so y(T) equals target y. Example: start y 0, target y 0, T 2s, g
        // -9.81 gives vy = 9.81.
        mVelInitial.y = (targetPos.y + 0.5f * -mGravity * timeToTarget * timeToTarget - mStartPos.y) / timeToTarget;

		mPrev = startPos;	
		mElapsedTime = 0;

		// Sampling a point 0.02s ahead gives a launch direction before the first Update.
		Vector3 newPos = ArcPosGet( 0.02f );
        Vector3 vel = newPos - mPrev;
        mTransform.rotation = Quaternion.LookRotation( vel );

        SmokeInit();
	}

	protected override void Update ()
	{
		base.Update();	
		
		Vector3 newPos = ArcPosGet( mElapsedTime );
		
		// calculate vector delta
		Vector3 vel = newPos - mPrev;
		// Heading is only changed after moving more than 4 units since the last turn, which stops
		// jitter from tiny steps.
		if( vel.sqrMagnitude > 4 * 4 )
		{
			mTransform.rotation = Quaternion.LookRotation( vel  );
			mPrev = mTransform.position;
		}

        mRigid.velocity = vel;
        mRigid.MovePosition( newPos );
		
		mElapsedTime += Time.deltaTime;
	}

    /// <summary>
    /// Arcs position get obtains the real position of the arc based on time; note do not try to use this
    /// for collision; Collision should be done via rigidbody forces which is more accurate over time
    /// </summary>
    /// <returns>The position get.</returns>
    /// <param name="t">T.</param>
    private Vector3 ArcPosGet( float t )
	{
		float offsetY = mVelInitial.y * t  - 0.5f * -mGravity * t* t;
		return mStartPos + new Vector3( mVelInitial.x * t, offsetY, mVelInitial.z * t );
	}
}
