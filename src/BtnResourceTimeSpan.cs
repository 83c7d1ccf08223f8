/*
 * Accumulates a resource over real time and shows a collect button once enough has built up. Init
 * starts the DateTimeElapsed timer and seeds the amount from the ratio it returns. Each timer tick
 * then adds the hourly rate times the elapsed hours, clamped to the cap. A click or a call to
 * Collect reports the whole amount through mOnCollect, zeroes it, resets the timer and fades the
 * button out.
 */
using System;
using UnityEngine;

[RequireComponent ( typeof(DateTimeElapsed) )]
[RequireComponent ( typeof(tk2dUIItem) )]
[RequireComponent ( typeof(Tk2dUIFollowTransform) )]
public class BtnResourceTimeSpan : MonoBehaviour 
{

public Action<int> mOnCollect;

[SerializeField]	private tk2dTextMesh        mLbl;
[SerializeField]	private int 				mResourcesPerHour = 1800;

private tk2dUIItem			mBtn;
private DateTimeElapsed		mTimeSpan;
private Tk2dUIFollowTransform mTransformFollow;
private SpriteFader			mFader;
private BoxCollider			mColl;

private float 				mResourcesCur;
private int					mResourcesCap = 5000;
private bool				mEvalShow = true;

public int resourcesPerHour{ set { mResourcesPerHour = value; }}
public int resourcesCap{ set { mResourcesCap = value; }}

public float resourcesCur
{
	get { return mResourcesCur; }
	set 
	{ 
		mResourcesCur = value;
		if (mResourcesCur > mResourcesCap)
		{
			mResourcesCur = mResourcesCap;
		}
		
		// Any change to the amount may fade the button in, unless evalShow was set false; show
		// still checks the minimum amount itself.
		if (mFader.isVisible == false && mEvalShow == true)
		{
			show = true;
		}
	}
}

public bool isVisible { get { return mFader.isVisible; } }
public bool evalShow{ set { mEvalShow = value; } }

public bool show
{
	set 
	{
		// Ignored while the object is inactive. The collider follows visibility, so a hidden
		// button takes no clicks.
		if (gameObject.activeInHierarchy == false)
		{
			return;
		}
		
		if (value == false)
		{
			if (mFader.isVisible == true)
			{
				mFader.FadeOut(0.1f);	
				mColl.enabled = false;	
			}
		}
		else if (mFader.isVisible == false 
				&& mResourcesCur >= mResourcesPerHour * 0.01f)
		{
			// Fades in only once at least one percent of the hourly rate has accrued: at 1800 per
			// hour that is 18.
			mFader.FadeIn(0.1f);
			mColl.enabled = true;
		}
		
	}
	
}
	

void Awake ()
{
	mTransformFollow = GetComponent<Tk2dUIFollowTransform>();
	mTimeSpan = GetComponent<DateTimeElapsed>();
	mBtn = GetComponent<tk2dUIItem>();
	mColl = GetComponent<BoxCollider>();
	mFader = GetComponent<SpriteFader>();			
	
	mTimeSpan.mOnUpdateDelta += OnTimeUpdate;
}


public void Init(string dateTimeStart, int resPerHour, int resCap)
{
	float ratio;
    float partHours;
    float partMins;
		
	mTimeSpan.TimerStart(dateTimeStart, out ratio, out partHours, out partMins);
	mResourcesPerHour = resPerHour;
	mResourcesCap = resCap;
			
    // Removing before adding keeps a single handler when Init runs more than once.
    mBtn.OnClick -= OnClicked;
    mBtn.OnClick += OnClicked;
    resourcesCur = (int)(mResourcesPerHour * ratio);
}

public void TransformFollowSet(Transform transToFollow, Renderer[] rends, Vector3 offset)
{	
	mTransformFollow.FollowObjectSet(transToFollow, null, offset);
	
}


public string DateCollectedCapCalibrate(string dateCollected, int resPerHour, int resCap)
{
	// Hours needed to fill the cap: 5000 at 1800 per hour is about 2.78. If more time than that
	// has passed, the returned date is now minus those hours, so the elapsed span equals exactly
	// one full cap.
	float resCapInHour = (float)resCap / (float)resPerHour;
	if (HasExceededCap(dateCollected, resCapInHour))
	{
		return DateTimeElapsed.DateAddHour(DateTimeElapsed.DateUtcNowGet(), -resCapInHour);		
	}
	return dateCollected;
}

bool HasExceededCap(string dateCollected, float resCapInHour)
{
    double elapsed = DateTimeElapsed.DateElapsedHours(dateCollected);
    print ("CAP:" + resCapInHour + " ELAPSED:" + elapsed);
	if (elapsed > resCapInHour)
	{
		return true;    
	}
	return false;
}

void OnTimeUpdate(float deltaHour, float deltaMin, float deltaSec)
{
	// A tick of 0.01 hours at 1800 per hour adds 18.
	resourcesCur += mResourcesPerHour * deltaHour;
}

void OnClicked()
{
	Collect();
}


public int Collect()
{
	// The cast drops the fraction. mOnCollect gets the amount before it is zeroed.
	int collected = (int)mResourcesCur;
	if (mOnCollect != null)
	{
		mOnCollect(collected);
	}

	resourcesCur = 0f;
	mTimeSpan.TimeReset();
	show = false;
	
	return collected;
}


}
