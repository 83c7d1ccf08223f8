/*
 * Draws a Vectrosity link indicator each frame: a circle around the screen position of each of two
 * targets, a line joining the circle rims, and a distance label near the midpoint.
 * IndicatorStatusSet chooses between that link view and a shader-driven progress bar. It also
 * records the status that ProgressBarSet uses to pick a colour gradient. The label can show plain
 * text, a coloured distance or an animated dot suffix, and every label setter stops the dot
 * animation first. The two toggle buttons are relayed as bool callbacks.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using System;

public class RtsHudMission4 : RtsHudMissionBase
{
    #region Enums
    public enum CONN_STATUS
    {
        IDLE,
        CONNECTING,
        CONNECTED
    }
    #endregion

    #region Events
    public Action<Boolean> mOnToggleControl;
    public Action<Boolean> mOnToggleCam;
    #endregion

    #region Properties
    /// <summary>
    /// Unlike lineShow, this setter also covers the indicator label.
    /// </summary>
    public bool indicatorShow
    {
        set
        {
            mCircleA.vectorObject.SetActive( value );
            mCircleB.vectorObject.SetActive( value );
            mLine.vectorObject.SetActive( value );
            mLbl.gameObject.SetActive( value );
        }
    }

    public bool toggleShow
    {
        set
        {
            mToggleControl.gameObject.SetActive( value );
            mToggleCam.gameObject.SetActive( value );
        }
    }

    bool lineShow
    {
        set
        {
            mCircleA.vectorObject.SetActive( value );
            mCircleB.vectorObject.SetActive( value );
            mLine.vectorObject.SetActive( value );   
        }
    }

    bool progressBarShow
    {
        set
        {
            mProgressBar.SetActive( value );
        }
    }
    #endregion

    #region Serialized Unity Inspector V
    [SerializeField] tk2dTextMesh mLblScore;

    [Header( "Radius is scalar value of screen height" )]
    [SerializeField] float mRadiusA = 0.1F;
    [SerializeField] float mRadiusB = 0.1F;
    [Header( "Indicators" )]
    [Space( 10 )]
    [SerializeField] Transform mTargetA;
    [SerializeField] Transform mTargetB;
    [SerializeField] Material mLineMat;
    [SerializeField] Camera mCamUI;
    [SerializeField] tk2dTextMesh mLbl;

    [Header( "Progress bar" )]
    [SerializeField] Material mMatProgressbar;
    [SerializeField] GameObject mProgressBar;
    [SerializeField] ColorProgress mColorConnecting;
    [SerializeField] ColorProgress mColorRefueling;
    [SerializeField] tk2dUIToggleButton mToggleControl;
    [SerializeField] tk2dUIToggleButton mToggleCam;

    [SerializeField] float mLineW;
    #endregion

    #region Private Declaration
    VectorLine mCircleA;
    VectorLine mCircleB;
    VectorLine mLine;
    CONN_STATUS mStatusCur;
    Coroutine mIndicatorLblAnimRoutine;
    #endregion

    #region MonoBehaviour Function
    void Awake()
    {
        // Line width is a fraction of screen height, so it keeps its proportion across
        // resolutions; the point-array sizes fix how many points each line holds.
        float lw = Screen.height * mLineW;

        mCircleA = new VectorLine( "IndicatorA", new Vector2[ 15 ], mLineMat, lw, LineType.Continuous );
        mCircleB = new VectorLine( "IndicatorB", new Vector2[ 15 ], mLineMat, lw, LineType.Continuous );
        mLine = new VectorLine( "IndicatorLine", new Vector2[ 2 ], mLineMat, lw, LineType.Continuous );

        mToggleControl.OnToggle += OnToggleControl;
        mToggleCam.OnToggle += OnToggleCam;
    }

    void OnToggleCam( tk2dUIToggleButton toggle )
    {
        if( mOnToggleCam != null ) mOnToggleCam( toggle.IsOn );
    }

    void OnToggleControl( tk2dUIToggleButton toggle )
    {
        if( mOnToggleControl != null ) mOnToggleControl( toggle.IsOn );
    }

    void Start()
    {
        // The indicator stays hidden until IndicatorStatusSet shows the link or the bar.
        indicatorShow = false;
    }
    #endregion

    #region Main
    public void ProgressBarSet( float ratio )
    {
        mMatProgressbar.SetFloat( "_Percent", ratio );
        
        // Only CONNECTING uses the connecting gradient; IDLE and CONNECTED both use the refueling
        // one. Color.Lerp clamps ratio, so 0.5 gives the midpoint of the two colours and 1.5 gives
        // mColor1.
        ColorProgress gradient = mStatusCur == CONN_STATUS.CONNECTING ? mColorConnecting : mColorRefueling;
        Color col = gradient.CurColorGet( ratio );
        mMatProgressbar.SetColor( "_Color", col );
    }

    public void LblScoreSet( int score )
    {
        mLblScore.text = score.ToString();
    }

    void LateUpdate()
    {
        #region Indicator
        Vector2 pos2d = Camera.main.WorldToScreenPoint( mTargetA.position );
        Vector2 pos2d2 = Camera.main.WorldToScreenPoint( mTargetB.position );

        // Example: with targets at (100,100) and (400,500) on a screen 1000 pixels high, dir is
        // (300,400), dist is 500, dirN is (0.6,0.8), and both radii are 100.
        Vector2 dir = pos2d2 - pos2d;
        Vector2 dirN = dir.normalized;
        float dist = dir.magnitude;

        float radA = Screen.height * mRadiusA;
        float radB = Screen.height * mRadiusB;

        mCircleA.MakeCircle( pos2d, radA );
        Draw( mCircleA );

        Vector2[] ps = mLine.points2;
        // Each endpoint is pulled in by its circle's radius, so the line starts and stops on the
        // rims: (160,180) to (340,420) in the example. If both targets project to one point, dirN
        // is zero and both ends sit on the centres.
        ps[ 0 ] = pos2d + dirN * radA;
        ps[ 1 ] = pos2d2 - dirN * radB;
        mLine.points2 = ps;
        Draw( mLine );

        mCircleB.MakeCircle( pos2d2, radB );
        Draw( mCircleB );

        //indicator lbl[ pos ]
        Vector2 lblPos = pos2d + dirN * (dist * 0.5F );
        // The label starts from the halfway point, (250,300) in the example, and moves 10 pixels
        // right to (260,300); mCamUI then converts it to world space and it is lowered 0.05 units.
        lblPos.x += 10;
        Vector3 lblPos3 = mCamUI.ScreenToWorldPoint( lblPos );
        lblPos3.y -= 0.05F;
        mLbl.transform.position = lblPos3;    
        #endregion
    }

    public void IndicatorStatusSet( CONN_STATUS status )
    {
        // IDLE shows the link and the label and hides the bar. The other two states show the bar
        // and hide the link, leaving the label's visibility as it was.
        switch( status )
        {
            case CONN_STATUS.IDLE:
            {
                lineShow = true;
                progressBarShow = false;
                mLbl.gameObject.SetActive( true );
            }
            break;

            case CONN_STATUS.CONNECTING:
            {
                lineShow = false;
                progressBarShow = true;
                //progress bar on
            }
            break;

            case CONN_STATUS.CONNECTED:
            {
                lineShow = false;
                progressBarShow = true;
                //progress bar on
            }
            break;
        }

        // Stored after the visibility change; the next ProgressBarSet call reads it.
        mStatusCur = status;
    }

    public void IndicatorLblSet( string status )
    {
        IndicatorLblAnimStop();

        mLbl.text = status;
    }

    public void IndicatorLblSet( float d, Color col )
    {
        IndicatorLblAnimStop();

        // Two decimals plus a metre suffix, so 3.14159 shows as 3.14m; only this overload sets the
        // label colour.
        mLbl.text = string.Format( "{0:0.00}", d ) + "m";
        mLbl.color = col;
    }

    public void IndicatorLblAnimSet( string lbl, float delay )
    {
        IndicatorLblAnimStop();

        // The handle is kept so that the next label setter can stop this endless loop before
        // writing its own text.
        mIndicatorLblAnimRoutine = StartCoroutine( LblIndicatorAnim( lbl, delay ) );
    }

    void IndicatorLblAnimStop()
    {
        if( mIndicatorLblAnimRoutine != null )
        {
            StopCoroutine( mIndicatorLblAnimRoutine );
            // Clearing the handle makes a repeated stop do nothing.
            mIndicatorLblAnimRoutine = null;
        }

    }

    void Draw( VectorLine line )
    {
        line.textureScale = 1.0F;
        // The offset cycles through 0..1 five times per second, which scrolls the line texture.
        line.textureOffset = Mathf.Repeat( Time.time * 5.0F, 1.0F );
        line.Draw();
    }

    IEnumerator LblIndicatorAnim( string lbl, float delay )
    {
        string[] postFixAnim = { ".", "..", "...", };
        int curIdx = 0;

        mLbl.text = lbl + postFixAnim[ curIdx ];

        while(  true )
        {
            yield return new WaitForSeconds( delay );

            // The index runs 0, 1, 2 and then wraps back to 0, so the suffix shows one, two, then
            // three dots.
            curIdx = curIdx >= postFixAnim.Length - 1 ? 0 : (curIdx + 1);
            mLbl.text = lbl + postFixAnim[ curIdx ];
        }
    }
    #endregion
}

[System.Serializable]
public struct ColorProgress
{
    #region Public Declaration
    public Color mColor0;
    public Color mColor1;
    #endregion

    #region Main
    public Color CurColorGet( float ratio )
    {
        // A ratio of 0 returns mColor0 and a ratio of 1 returns mColor1.
        return Color.Lerp( mColor0, mColor1, ratio );
    }
    #endregion
}
