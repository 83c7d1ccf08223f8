/*
 * Steers a radar blip around the radar area and lets the player click it. Each Update adds
 * neighbour-avoidance and wander forces to AgentSteer, wraps the position inside mExtentsBound and
 * passes the velocity to RadarTargetOrient. Blips that are not dispatched fade each frame, and
 * clicks on a blip that has almost faded are ignored. The owner must set targetOthers and
 * extentsBound before Update runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Activate.Unity.Util;
using Vectrosity;

public class RadarTarget : MonoBehaviour, IHasAgentSteer, ITargetDispatchable
{

	/// <summary>
	/// Raised with this blip when it is clicked while still visible.
	/// </summary>
	public event Action<RadarTarget> mOnClicked;

	public enum TYPE{
		FRIENDLY,
		ENEMY
	}

	#region slots
	[SerializeField]
	private float mSteerForceMax;

	[SerializeField]
	private float mFadeVel = 1f;

	[SerializeField]
	private float mWanderChgDur = 1f;

	[SerializeField]
	private GameObject mSelector;

	[SerializeField]
	private GameObject mSelectorWrong;
	#endregion

	#region properties

	public AgentSteer agentSteer
	{
		get { return mAgentSteer; }
	}

	public bool dispatched
	{
		get{ return mDispatched; }
		// Either value resets alpha to full, so a blip leaving dispatch fades out from fully
		// visible.
		set
		{
			mDispatched = value;
			mSelector.SetActive(value);

			mCurAlpha = 1f;

			SpriteAlphaSet();
		}
	}

	public bool showWrong
	{
		// Shows the wrong-selection marker and schedules HideWrong to turn it off one second
		// later.
		set
		{
			mSelectorWrong.SetActive(true);
			Invoke("HideWrong", 1f);
		}
	}
		
	public float alpha
	{
		set{ mCurAlpha = value; }
	}

	public TYPE type
	{
		get{ return mType; }
		set
		{
			mType = value;
			switch(value)
			{

			// The enum picks between the two sprite names in the sprite collection.
			case TYPE.ENEMY:
				mSprite.SetSprite("radar_treat");
				break;
			case TYPE.FRIENDLY:
				mSprite.SetSprite("radar_ally");
				break;
			}
		}
	}

	public List<RadarTarget> targetOthers{ set{ mOthers = value; } }

	/// <summary>
	/// Returns the Transform cached in Awake.
	/// </summary>
	public Transform transform
	{
		get
		{
			return mTrans;
		}
	}

	public Material sharedMaterial
	{
		set
		{
			mRen.sharedMaterial = value;
		}
	}

	public Vector2 extentsBound{ set{ mExtentsBound = value; } }

	public Vector3 position
	{
		get
		{
			return mTrans.position;
		}
		set
		{
			mTrans.position = value;
		}
	}
	
	/// <summary>
	/// Scales the speed captured in Awake, so values do not compound: an original 2 with 1.5 gives
	/// 3.
	/// </summary>
	public float spdMult{ set{ mAgentSteer.speedMax = mSpdOri * value; } }

	#endregion

	#region privates
	private tk2dSprite mSprite;
	private tk2dUIItem mUiItm;
	private AgentSteer mAgentSteer;
	private Transform mTrans;
	private Vector2 mExtentsBound;
	private Renderer mRen;
	private List<RadarTarget> mOthers;
	private float mCurAlpha;
	private bool mDispatched;
	private TYPE mType;
	private RadarTargetOrient mOrient;
	private float mSpdOri;
	#endregion

	#region unity methods
	void Awake()
	{
		mTrans = GetComponent<Transform>();
		mRen = GetComponent<Renderer>();
		mAgentSteer = GetComponent<AgentSteer>();
		mTrans = GetComponent<Transform>();
		mSprite = GetComponent<tk2dSprite>();
		mUiItm = GetComponent<tk2dUIItem>();
		mOrient = GetComponent<RadarTargetOrient>();

		mUiItm.OnDown += OnClicked;

		// The inspector speed is kept as the base for spdMult.
		mSpdOri = mAgentSteer.speedMax;
	}
	
	void Update ()
	{
		float radius = 2f;
		Vector3 isolate = mAgentSteer.SteerToAvoidNeighbors(0.2f, mOthers, mSteerForceMax);
		Vector3 wander = mAgentSteer.SteerWander(radius * 1.5f, radius, mWanderChgDur,Vector3.up, mSteerForceMax);

		// Flattens avoidance to the radar plane; the wander force already uses Vector3.up as its
		// axis.
		isolate.z = 0f;
		mAgentSteer.ApplyForce(isolate, mSteerForceMax);
		mAgentSteer.ApplyForce(wander, mSteerForceMax);

		Vector3 pos = mTrans.localPosition;
		// Wraps each axis across its bound: with bound 2, x = 2.1 jumps to -2.
		WrapPos(ref pos.x, mExtentsBound.x);

		WrapPos(ref pos.y, mExtentsBound.y);
		mTrans.localPosition = pos;

		mOrient.OrientSetup(mAgentSteer.velocity);

	}
	void LateUpdate()
	{
		if(!mDispatched)
		{
			FadeOut();
		}

		if(mSelector.activeSelf)
		{
			// Keeps both selector markers upright in world space while the blip rotates.
			mSelector.transform.rotation = Quaternion.identity;
		}

		if(mSelectorWrong.activeSelf)
		{
			mSelectorWrong.transform.rotation = Quaternion.identity;

		}

	}
	#endregion

	public void Reveal()
	{
		mCurAlpha = 1f;
	}
	
	void FadeOut()
	{
		// Alpha drops by mFadeVel per second; at 1 it fades from full to zero in about one second,
		// and once at or below zero it is held at 0.
		mCurAlpha =  (mCurAlpha > 0f)? mCurAlpha - (mFadeVel * Time.deltaTime):0f;
		SpriteAlphaSet();
	}

	void SpriteAlphaSet()
	{
		Color c = mSprite.color;
		c.a = mCurAlpha;
		mSprite.color = c;
	}

	void ApplyForceScreen(Vector3 steer)
	{
		Vector3 transSteer = new Vector3(steer.x, steer.z, 0);
		mAgentSteer.ApplyForce(transSteer, mSteerForceMax);
	}

	/// <summary>
	/// Jumps a value to the opposite bound once it leaves -bound..bound; values on a bound stay.
	/// </summary>
	void WrapPos(ref float pt, float bound)
	{
		if(pt < -bound)
		{
			pt = bound;
		}
		else if(pt > bound)
		{
			pt = -bound;
		}
	}

	void HideWrong()
	{
		mSelectorWrong.SetActive(false);
	}

	void OnClicked()
	{

		// A blip that has faded below 0.005 alpha cannot be clicked.
		if(mCurAlpha < 0.005f) return;
			
		print(name + "ITM CLICKED!");
		if(mOnClicked != null) mOnClicked.Invoke(this);
	}
}
