/*
 * Fixed-size circular buffers of recent samples, each with an averaging step. Add writes at the
 * cursor and wraps it to zero, so once the buffer is full each new sample replaces the oldest. The
 * averages walk every slot and skip those still at their default value, so a partly filled buffer
 * averages only what has been added.
 */
using UnityEngine;

public abstract class RingBuffer<T>
{
    //********************************************************************************
    // VARS:
    //********************************************************************************
    protected T[]   mSamples;
    /// <summary>
    /// Next slot to write; starts at zero.
    /// </summary>
    protected int   mCurIdx;
    protected int   mLength;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    public RingBuffer(int maxSample)
    {
        // maxSample sets the capacity and must be at least 1, or the first Add has no slot to
        // write.
        mLength      = maxSample;
        mSamples    = new T[maxSample];
    }

    //--------------------------------------------------------------------------------
    public abstract T    Average();
    
    //--------------------------------------------------------------------------------
    public void Add(T curSample)
    { 
        // For example, with length 3, writes go to slots 0, 1 and 2, then to 0 again.
        mSamples[mCurIdx++]     = curSample;
        if(mCurIdx >= mLength)
        {
            mCurIdx = 0;
        }
    }

    //--------------------------------------------------------------------------------
    public void Clear()
    { 
        mCurIdx 		=  0;
        // A fresh array puts every slot back to its default, which the averages treat as empty.
        mSamples	= new T[mLength];
    }
}

public class DeltaSample : RingBuffer<Vector2>
{
    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
    public DeltaSample(int maxSample):base(maxSample){}

    //--------------------------------------------------------------------------------
    public override Vector2    Average()
    {
        Vector2 avTmp   = Vector2.zero;
        int     numTmp  = 0;
        
        for (int ii = 0 ; ii < mLength; ++ii)
        {
            // A zero vector marks an unused slot, so a real zero sample is also left out. For
            // example, samples (2,0), (0,0) and (4,2) average to (6,2)/2 = (3,1).
            if(!mSamples[ii].Equals(Vector2.zero))
            {
                avTmp += mSamples[ii];
                ++numTmp;
            }
        }

        // Avoids dividing by zero when nothing has been added.
        if (numTmp == 0) {return Vector2.zero;}

        return avTmp / numTmp;
    }
}

//--------------------------------------------------------------------------------
public class DeltaSampleTouchInfo : RingBuffer<TouchInfo>
{
    public DeltaSampleTouchInfo(int maxSample):base(maxSample){}

    //--------------------------------------------------------------------------------
    public override TouchInfo    Average()
    {
        Vector2 avTmp   = Vector2.zero;
        Vector2 avePrev = Vector2.zero;
        int     numTmp  = 0;
        
        for (int ii = 0 ; ii < mLength; ++ii)
        {
            // Empty slots hold null here.
            if(mSamples[ii] != null)
            {
                avTmp   += mSamples[ii].pos;
                avePrev += mSamples[ii].posPrev;

                ++numTmp;
            }
        }

        // Returns null, not a zero TouchInfo, when the buffer is empty.
        if (numTmp == 0) return null;

        avTmp   /= numTmp;
        avePrev /= numTmp;
        // Current and previous positions are averaged over the same slots, so the result describes
        // a mean movement.
        return new TouchInfo(avTmp,avePrev);
    }
}
