/*
 * Sets a tk2d label's text and plays a scale bounce over mBounceDur, and also plays it on enable
 * when mAnimateOnEnable is set; each step of Util.ExecuteWithDuration hands AnimBounce a time
 * value.
 */
using UnityEngine;
using System;

[RequireComponent( typeof( tk2dTextMesh ) )]
public class LblBounce : MonoBehaviour 
{
    [SerializeField]
    private float mBounceDur = 0.3f;

    [SerializeField]
    private AnimationCurve mAnimCurve;

    [SerializeField]
    private float mAdditionalScale = 0.5f;

    [SerializeField]
    private bool mAnimateOnEnable;

    private tk2dTextMesh mLbl;

    void Awake()
    {
        mLbl = GetComponent<tk2dTextMesh>();
    }

    void OnEnable()
    {
        if( mAnimateOnEnable )
        {
            StartCoroutine( Util.ExecuteWithDuration( mBounceDur, new Action<float>( AnimBounce ) ) );
        }
    }

    public void LblSet( string txt )
    {
        mLbl.text = txt;
        StartCoroutine( Util.ExecuteWithDuration( mBounceDur, new Action<float>( AnimBounce ) ) );
    }

    public void LblSet( int val )
    {
        mLbl.text = val.ToString();
        StartCoroutine( Util.ExecuteWithDuration( mBounceDur, new Action<float>( AnimBounce ) ) );
    }

    void AnimBounce( float curT )
    {
        // Dividing by mBounceDur maps curT from 0..mBounceDur onto 0..1 of the curve. With 0.3 s,
        // curT 0.15 samples the curve at 0.5, and a curve value of 1 gives scale 1.5 with the
        // default mAdditionalScale.
        float velCurve = 1.0F / mBounceDur;
        float s = 1.0F + mAnimCurve.Evaluate( velCurve * curT ) * mAdditionalScale;
        mLbl.transform.localScale = new Vector3( s, s, s );
    }

}
