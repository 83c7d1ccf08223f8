/*
 * Drives a normalized progress value from 0 toward 1 at 1/duration per second and maps it through
 * a chosen curve to a ratio. Update advances progress and re-evaluates the curve. Only LINEAR_SIN
 * and PING_PONG may loop, and only those keep progress above 1 instead of clamping it. curRatio
 * reads the last evaluated ratio, flipped when reverse is set.
 */
using UnityEngine;

public class Tween
{
    public enum TYPE
    {
        LINEAR,
        LINEAR_SIN,
        PING_PONG,
        LOG_ACCEL,
        LOG_DEACCEL,
        EXP_ACCEL,
        EXP_DEACCEL,
        SIN_LOG_DECAY,
        QUADRATIC,
        CUBIC,
    };

    private TYPE mType = TYPE.LINEAR_SIN;
    private float mVel;
    private float mCurGraphX;
    private float mCurRatio;
    private bool mIsLoop;
    private bool mIsReverse;

    public Tween(float durationInSecs, bool loop = false, TYPE type = TYPE.LINEAR_SIN, bool isDone = false)
    {
        mVel = 1 / durationInSecs;
        this.mType = type;
        // Runs after mType is assigned because the isLoop setter checks the type; changing type
        // later does not recheck looping.
        this.isLoop = loop;
        if (isDone)
        {
            // Only progress is set; the ratio stays 0 (1 when reversed) until curGraphX is
            // assigned, since Update returns early on a finished non-looping tween.
            mCurGraphX = 1;
        }
    }

    public bool reverse
    {
        set { mIsReverse = value; }
        get { return mIsReverse; }
    }

    public float duration
    {
        set { mVel = 1 / value; }
        get { return 1 / mVel; }
    }

    public float vel
    {
        get { return mVel; }
    }

    public float curGraphX
    {
        get { return mCurGraphX; }
        set { mCurGraphX = value; EvaluateRatio(); }
    }

    public bool isDone
    {
        // For a looping tween progress keeps growing, so this stays true once it passes 1.
        get { return mCurGraphX >= 1; }
    }

    /// <summary>
    /// Get the current animation ratio of 1 - 0 from the tween curve
    /// </summary>
    public float curRatio
    {
        get
        {
            float val = mCurRatio;
            if (mIsReverse)
            {
                val = 1 - val;
            }

            return val;
        }
    }

    public bool isLoop
    {
        set
        {
            switch (mType)
            {
                case TYPE.LINEAR_SIN:
                case TYPE.PING_PONG:
                    mIsLoop = value;
                    break;
                default:
                    mIsLoop = false;
                    break;
            }
        }
        get { return mIsLoop; }
    }

    public TYPE type
    {
        set { mType = value; }
        get { return this.mType; }
    }

    /// <summary>
    /// Reset to beginning
    /// </summary>
    public void Reset()
    {
        mCurGraphX = 0;
        mCurRatio = 0;
    }

    public void Update(float deltaTime)
    {
        // A non-looping tween stops once progress reaches 1, leaving curRatio at its end value.
        if (!mIsLoop && mCurGraphX >= 1)
            return;

        mCurGraphX += mVel * deltaTime;
        EvaluateRatio();
    }

    private void EvaluateRatio()
    {
        if (!mIsLoop)
        {
            if (mCurGraphX >= 1)
                mCurGraphX = 1;
        }
        this.mCurRatio = EvaluateRatio(mType, mCurGraphX);
    }

    public static float EvaluateRatio(TYPE type, float graphX)
    {
        // LINEAR_SIN and PING_PONG keep any graph x so that they can loop; every other type is
        // clamped here.
        switch (type)
        {
            case TYPE.LINEAR_SIN:
            case TYPE.PING_PONG:
                break;
            // LINEAR, QUADRATIC and CUBIC are not listed, so they fall into default and are
            // clamped with these.
            default:
            case TYPE.LOG_DEACCEL:
            case TYPE.LOG_ACCEL:
            case TYPE.EXP_DEACCEL:
            case TYPE.EXP_ACCEL:
            case TYPE.SIN_LOG_DECAY:
                if (graphX > 1)
                    graphX = 1;
                else if (graphX < 0)
                    graphX = 0;
                break;
        }
        // the actual evaluation
        float curRatio = 0;
        switch (type)
        {
            case TYPE.LINEAR:
                curRatio = graphX;
                break;
            case TYPE.LINEAR_SIN:
                // Gives 0 at x 0, 0.5 at 0.5 and 1 at 1; when looping it falls back to 0 at x 2,
                // so one cycle spans two durations.
                curRatio = (Mathf.Sin(Mathf.PI * graphX - Mathf.PI / 2) + 1) * 0.5f;
                break;
            case TYPE.LOG_DEACCEL:
                if (graphX >= 1) return 1;
                if (graphX <= 0) return 0;

                // e.g. x 0.5 gives (ln 0.51 + 5)/5, about 0.87, a fast start that slows.
                curRatio = (Mathf.Log(graphX + 0.01f) + 5) / 5;
                break;

            case TYPE.LOG_ACCEL:
                if (graphX >= 1) return 1;
                if (graphX <= 0) return 0;

                // e.g. x 0.5 gives about 0.17, with the curve rising steeply near 1.
                curRatio = (-Mathf.Log(-graphX + 1.019f)) / 4 + 0.005f;
                break;

            case TYPE.EXP_DEACCEL:
                if (graphX >= 1) return 1;
                if (graphX <= 0) return 0;

                // e.g. x 0.5 gives 1.008 minus e^-2.5, about 0.93.
                curRatio = -Mathf.Exp(-graphX * 5) + 1.008f;
                break;

            case TYPE.EXP_ACCEL:

                if (graphX >= 1) return 1;
                if (graphX <= 0) return 0;

                // e.g. x 0.5 gives e^-2.5, about 0.08.
                curRatio = Mathf.Clamp(Mathf.Exp((graphX - 1) * 5), 0, 1);
                break;
            case TYPE.PING_PONG:
                // Makes a full 0 to 1 to 0 cycle per unit of x, peaking at x 0.5.
                curRatio = (Mathf.Sin(Mathf.PI * graphX * 2 - Mathf.PI / 2) + 1) * 0.5f;
                break;

            case TYPE.SIN_LOG_DECAY:
                // Oscillates through two full cycles with amplitude shrinking from ln 3 to 0, so
                // it starts and ends at 0 rather than 1.
                curRatio = Mathf.Sin(Mathf.PI * graphX * 4) * Mathf.Log(-graphX * 2 + 3);
                break;
            case TYPE.CUBIC:
                curRatio = graphX * graphX * graphX;
                break;

            case TYPE.QUADRATIC:
                curRatio = (graphX * graphX);
                break;
            // DEFAULT VALUE
            default:
                break;
        }
        return curRatio;
    }
}
