/*
 * Animates a four-corner target marker: each corner sprite starts at the corners of an enlarged
 * bounds, transparent, and moves in to the real bounds while fading in, following mCurve over
 * mDuration. In MOVE_IN_SCALE_OUT mode it then pauses briefly, grows and fades out over twice the
 * duration, and deactivates itself. Enabling the object starts the animation, and disabling it
 * resets the corners and stops every coroutine.
 */
using UnityEngine;
using System.Collections;

public class TargetCursor : MonoBehaviour
{
    #region constants & enumerations
    protected enum CORNER
    {
        TOP_L,
        TOP_R,
        BOT_L,
        BOT_R,
        MAX
    }

    private enum ANIM
    {
        MOVE_IN,
        MOVE_IN_SCALE_OUT
    }

    /// <summary>
    /// One corner sprite and its start and end local positions; each animation method sets position
    /// or scale, plus alpha, from a ratio given by the owner.
    /// </summary>
    protected class Corners
    {
        private Vector3 mPosStart;
        private Vector3 mPosDesired;
        private tk2dSprite mSprite;
        private Transform mTransform;

        public Corners(tk2dSprite sprite, Vector3 startPt, Vector3 desiredPt)
        {
            mSprite = sprite;
            mPosStart = startPt;
            mPosDesired = desiredPt;

            mTransform = mSprite.transform;
        }

        /// <summary>
        /// Keeps the mirroring sign of each scale axis and sets every magnitude to sz: a scale of
        /// (-3, 2, 1) with sz 5 becomes (-5, 5, 5).
        /// </summary>
        public void SizeSet(float sz)
        {
            Vector3 temp = mSprite.scale;
            temp.x = temp.x < 0 ? -1 : 1;
            temp.y = temp.y < 0 ? -1 : 1;
            temp.z = temp.z < 0 ? -1 : 1;
            mSprite.scale = temp * sz;
        }

        public void PosSet(Vector3 startPt, Vector3 desiredPt)
        {
            mPosStart = startPt;
            mPosDesired = desiredPt;
        }

        public void Reset()
        {
            // Back at the enlarged start point, at unit scale and fully transparent, ready for the
            // move-in.
            mTransform.localPosition = mPosStart;
            mTransform.localScale = Vector3.one;
            Color colorT = mSprite.color;
            colorT.a = 0f;
            mSprite.color = colorT;
        }

        public void AnimateInMove(float curRatio)
        {
            Vector3 diff = mPosDesired - mPosStart;
            mTransform.localPosition = mPosStart + diff * curRatio;

            Color color = mSprite.color;
            color.a = curRatio;
            mSprite.color = color;
        }

        public void AnimateInScale(float curRatio)
        {
            // Scale goes from 2 down to 1 as the ratio rises from 0 to 1.
            float scale = 2f - curRatio;
            mTransform.localScale = Vector3.one * scale;

            Color color = mSprite.color;
            color.a = curRatio;
            mSprite.color = color;
        }

        public void AnimateOut(float curRatio)
        {
            // make il appear to zoom out
            mTransform.localScale = Vector3.one + Vector3.one * curRatio * 1.5f;

            Color color = mSprite.color;
            color.a = 1f - curRatio;
            mSprite.color = color;
        }

        public void LerpToDesiredPt(float lerpSpd)
        {
            // The step is scaled by smoothed frame time, so the approach speed doesn't depend on
            // frame rate.
            float lerp = Time.smoothDeltaTime * lerpSpd;
            mTransform.localPosition = Vector3.Lerp(mTransform.localPosition, mPosDesired, lerp);

            Color color = mSprite.color;
            color.a = Mathf.Lerp(color.a, 1, lerp);
            mSprite.color = color;
        }
    }
    #endregion

    #region unity inspector variables
    [SerializeField] private AnimationCurve mCurve;
    [SerializeField] private ANIM mAnimMode;
    [EnumArrayMap(typeof(CORNER))]
    [SerializeField] protected tk2dSprite[] mSprites = new tk2dSprite[(int)CORNER.MAX];
    [SerializeField] private float mDuration = 2f;
    /// <summary>
    /// Default 200-unit cube centred on the cursor, used by the base corner layout.
    /// </summary>
    [SerializeField] private Bounds mBounds = new Bounds(Vector3.zero, new Vector3(200f, 200f, 200f));
    #endregion

    #region member variables
    protected Corners[] mCorners = new Corners[(int)CORNER.MAX];

    /// <summary>
    /// Multiplier that turns elapsed time into a curve position; it is 1 / duration, so with
    /// mDuration 2 an elapsed time of 1 evaluates the curve at 0.5.
    /// </summary>
    private float mVel = 1f;

    protected Transform mTransform;
    #endregion

    // pubic data
    public Transform transform  {
        // Returns the Transform cached in Awake.
        get {
            return mTransform;
        } 
    }

    #region unity callbacks
    void Awake()
	{    
        mTransform = GetComponent<Transform>();

        Init();
	}
    #endregion

    #region methods
    private void Init()
    {
        // Start points come from bounds enlarged by 100; end points come from the real bounds.
        Vector3[] cornersPosStart = BoundLocalGet(100f);
        Vector3[] cornersPosEnd = BoundLocalGet();
        for (int i = 0; i < mSprites.Length; i++)
        {
            mCorners[i] = new Corners(mSprites[i], cornersPosStart[i], cornersPosEnd[i]);
        }
    }

	/// <summary>
	/// Corner positions on a flat plane at the bounds' original minimum y. Expand grows the size,
	/// so 100 moves each side out by 50: with the default cube TOP_L goes from (-100, -100, 100) to
	/// (-150, -100, 150). TOP corners use max z and BOT corners use min z.
	/// </summary>
	protected virtual Vector3[] BoundLocalGet(float expand = 0)
	{
        Bounds tempBound = mBounds;
        float minY = tempBound.min.y;

        if (expand != 0)
        {
            tempBound.Expand(expand);
        }

        Vector3 min = tempBound.min;
        Vector3 max = tempBound.max;
        min.y = minY;
        max.y = minY;

        Vector3[] ret = new Vector3[(int)CORNER.MAX];
        ret[(int)CORNER.TOP_L] = new Vector3(min.x, minY, max.z);
        ret[(int)CORNER.TOP_R] = new Vector3(max.x, minY, max.z);
        ret[(int)CORNER.BOT_L] = new Vector3(min.x, minY, min.z);
        ret[(int)CORNER.BOT_R] = new Vector3(max.x, minY, min.z);
        return ret;
	}

    void OnEnable()
    {
        StartAnim();
    }

    void OnDisable()
    {
        StopCurAnimRoutine();
    }

    protected void StartAnim()
    {
        StopCurAnimRoutine();

        switch (mAnimMode)
        {
            case ANIM.MOVE_IN:
                StartCoroutine(Util.ExecuteWithDuration(mDuration, AnimInMove));
                break;

            case ANIM.MOVE_IN_SCALE_OUT:
                StartCoroutine(AnimateInOut(mDuration));
                break;
        }
    }

    private void StopCurAnimRoutine()
    {
        // Restores the rate for mDuration, since AnimateInOut lowers it for the slower exit.
        mVel = 1f / mDuration;
        for (int i = 0; i < mSprites.Length; i++)
        {
            mCorners[i].Reset();
        }

        StopAllCoroutines();
    }

    public void AnimInOutPosSet(Vector3 pos)
    {
        // When the object is inactive, activating it fires OnEnable, which starts the animation
        // for the current mode; when it is already active, the in-out animation is restarted
        // explicitly at the new position.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
			mTransform.position = pos;
        }
        else
        {
            StopCurAnimRoutine();
            mTransform.position = pos;
            StartCoroutine(AnimateInOut(mDuration));
        }
    }
 
    private IEnumerator AnimateInOut(float dur)
    {
        yield return StartCoroutine(Util.ExecuteWithDuration(dur, AnimInMove));
        yield return new WaitForSeconds(0.1f);
        // The exit takes twice the entry time, so the rate is halved to keep the curve input
        // within 0..1.
        dur *= 2;
        mVel = 1f / dur;
        yield return StartCoroutine(Util.ExecuteWithDuration(dur, AnimOutScale));
        // Deactivating also fires OnDisable, which resets the corners for the next use.
        gameObject.SetActive(false);
    }

    private void AnimInMove(float curT)
    {
        float anim = mCurve.Evaluate(mVel * curT);
        for (int i = 0; i < mSprites.Length; i++)
        {
            mCorners[i].AnimateInMove(anim);
        }
    }

    private void AnimOutScale(float curT)
    {
        float anim = mCurve.Evaluate(mVel * curT);
        for (int i = 0; i < mSprites.Length; i++)
        {
            mCorners[i].AnimateOut(anim);
        }
    }
    #endregion
}
