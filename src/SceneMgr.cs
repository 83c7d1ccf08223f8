/*
 * Persistent singleton that runs scene changes behind visual transitions. SetNextScene and
 * SceneReload start the OUT half. The OnTransition coroutine steps an ITransition from ratio 0 to
 * 1 over mTransDur, fires the done callbacks and events, and then loads mSceneNext. TransitionIn
 * plays the IN half in the new scene and turns tk2d UI input back on when it ends. The manager
 * also owns a top-depth camera that renders only layer 31, where transition visuals live, and it
 * tracks real-time frame delta and raises a screen resize event.
 */
using System;
using UnityEngine;
using System.Collections;

//================================================================================
public class SceneMgr : MonoBehaviour 
//================================================================================
{
	/// <summary>
	/// NONE falls into the default branch of TransitionInit, leaving no transition object, so the
	/// coroutine finishes without animating.
	/// </summary>
	public enum TRANSITION 
	{
		NONE,
		FADE,
		WAVE,
		PIXELLATE,
		IRIS,
	};
	
	/// <summary>
	/// IN and OUT mark a running coroutine; the two DONE states are idle, and mCurState starts as
	/// OUT_DONE.
	/// </summary>
	public enum TRANSITION_STATE
	{
		IN,
		IN_DONE,
		OUT,
		OUT_DONE
	};
	
	/// <summary>
	/// Transition objects go on this layer. Each transition clears its bit from Camera.main, and
	/// mCam's culling mask int.MinValue is exactly 1 &lt;&lt; 31, so only mCam draws them.
	/// </summary>
	public const int LAYER_ID = 31;

	public event Action mOnScrnResizeEvent;
	public event Action mOnTransitionInDoneEvent;
	public event Action mOnTransitionOutDoneEvent;
	public event Action<string> mOnNextScene;
	
	/// <summary>
	/// Static white texture built once in Awake and used by TransFade as its overlay.
	/// </summary>
	private static Texture2D mTexOverlay;
	
	private static bool mIsShuttingDown;
	/// <summary>
	/// Measured with Time.realtimeSinceStartup in Update, so it ignores Time.timeScale.
	/// </summary>
	private static float mDeltaTime;
	private static float mCurTime;
	
	private static SceneMgr mInstance = null;

	private ITransition mTransition;
	private SceneMgr.TRANSITION mTransitionType;
	private SceneMgr.TRANSITION_STATE mCurState = TRANSITION_STATE.OUT_DONE;
	
	private string mSceneNext = string.Empty;
	private string mScenePrev = string.Empty;
	
	private Camera mCam;
	private Transform mTransform;
	
	private Vector2 mScreenSizePrev = new Vector2(Screen.width, Screen.height);
	
	private Color mOverlayColor = Color.black;

	/// <summary>
	/// Set by TransitionInit on every transition start; OnTransition reads it for its step rate.
	/// </summary>
	private float mTransDur = 0.75f;
	
	//------------------------------------------
	public static SceneMgr Instance 
	//------------------------------------------
	{
		get 
		{
			if (mIsShuttingDown)
			{
				return null;
			}
			
			if (mInstance == null)
			{
				// AddComponent runs Awake immediately, so the camera and DontDestroyOnLoad are set
				// up before Instance returns.
				mInstance = new GameObject("SceneMgr").AddComponent<SceneMgr>();
				mInstance.gameObject.layer = LAYER_ID;
			}
			
	        return mInstance;
	    }
    }
	
	//------------------------------------------
	public static float deltaTime
	//------------------------------------------
	{
		get { return mDeltaTime; }
	}
	
	//------------------------------------------
	public static float deltaTimeCapped
	//------------------------------------------
	{
		get
		{
			// A frame longer than 0.03 s counts as 0.01667 s (one 60 fps frame), so after a 0.2 s
			// hitch a transition moves one normal step instead of jumping.
			if (mDeltaTime > 0.03f)
			{
				return 0.01667f;
			}
			
			return mDeltaTime;
		}
	}
	
	//------------------------------------------
	public static bool isShuttingDown
	//------------------------------------------
	{
		get { return mIsShuttingDown; }
	}
	
	//------------------------------------------
	public static Texture2D texOverlay
	//------------------------------------------
	{
		get { return mTexOverlay; }
	}
	
	//------------------------------------------
	public SceneMgr.TRANSITION_STATE transitionState
	//------------------------------------------
	{
		get { return mCurState; }
	}
	
	//------------------------------------------
	public bool isTransitioning
	//------------------------------------------
	{
		get 
		{
			return !(mCurState == TRANSITION_STATE.IN_DONE || mCurState == TRANSITION_STATE.OUT_DONE);
		}
	}
	
	//------------------------------------------
	public Camera camTrans
	//------------------------------------------
	{
		get { return mCam; }
	}
	
	//------------------------------------------
	public new Transform transform
	//------------------------------------------
	{
		get { return mTransform; }
	}
	
	//------------------------------------------
	public Color overlayColor
	//------------------------------------------
	{
		get { return mOverlayColor; }
		set { mOverlayColor = value; }
	}
	
	//------------------------------------------
	public string scenePrev
	//------------------------------------------
	{
		get { return mScenePrev; }
	}
	
	//------------------------------------------
	public float transitionDuration
	//------------------------------------------
	{
		get { return mTransDur; }
	}
	
	//------------------------------------------
	void Awake()
	//------------------------------------------
	{
		DontDestroyOnLoad(gameObject);
		
		// shared asset
		if (mTexOverlay == null)
		{
			mTexOverlay = Util.TextureCreate(Color.white, TextureFormat.RGB24);
		}
		// shared asset
		
		mTransform = gameObject.GetComponent<Transform>();

		mCam = gameObject.AddComponent<Camera>();
		mCam.clearFlags = CameraClearFlags.Nothing;
		// int.MinValue has only bit 31 set, so this camera renders LAYER_ID alone.
		mCam.cullingMask = int.MinValue;
		mCam.orthographic = true;
		// Clearing nothing and drawing at depth 100 puts the overlay on top of the image left by
		// lower-depth cameras.
		mCam.depth = 100;
		
		// TransFade draws with a GUITexture, which is rendered through a GUILayer on a camera.
		gameObject.AddComponent<GUILayer>();
		
		mIsShuttingDown = false;
		
		GlobalTintReset();

		// Both start as the current level, so SetNextScene with that same name is ignored.
		mSceneNext = Application.loadedLevelName;
		mScenePrev = mSceneNext;
	}
	
	//------------------------------------------
	void OnApplicationQuit() 
	//------------------------------------------
	{
		GlobalTintReset();

		mIsShuttingDown = true;

		// The singleton is destroyed and cleared here, and mIsShuttingDown stops Instance from
		// creating a new one.
		DestroyImmediate(mInstance.gameObject);
		mInstance = null;
	}
	
	//------------------------------------------
	void Update() 
	//------------------------------------------
	{
		// Size is compared only while someone listens; until then mScreenSizePrev is not updated,
		// so a later subscriber gets the event on the first Update after a size change.
		if (mOnScrnResizeEvent != null) 
		{
			if (mScreenSizePrev.x != Screen.width || mScreenSizePrev.y != Screen.height)
			{
				mOnScrnResizeEvent();
				
				mScreenSizePrev.x = Screen.width;
				mScreenSizePrev.y = Screen.height;
			}
		}
		
		mDeltaTime = Time.realtimeSinceStartup - mCurTime;
		mCurTime = Time.realtimeSinceStartup;
	}
	
	//------------------------------------------
	private IEnumerator OnTransition()
	//------------------------------------------
	{
		float curX = 0.0f;
		// Progress per real second. With mTransDur 0.75, vel is about 1.333, so at 60 fps curX
		// grows by about 0.0222 a frame and the loop runs about 45 frames.
		float vel = 1.0f / mTransDur;
		
		if (mTransition != null)
		{
			// Defaults to the in-update; the else branch swaps in the out-update.
			Action<float> onTransUpdate = mTransition.OnTransitionInUpdate;
			
			if (mCurState == TRANSITION_STATE.IN)
			{
				mTransition.OnTransitionInStart();

				GlobalTintReset();
			}
			else
			{
				mTransition.OnTransitionOutStart();
				onTransUpdate = mTransition.OnTransitionOutUpdate;
			}
			
			// The last value seen inside the loop can be below 1, so the call after the loop
			// passes exactly 1.0.
			while (curX <= 1.0f) 
			{
				
				onTransUpdate(curX);
				
				curX += deltaTimeCapped * vel;
				
				yield return new WaitForEndOfFrame();
			}
			
			onTransUpdate(1.0f);
		}

		// With no transition object, the coroutine reaches this point before its first yield, so
		// the state change and any level load happen inside StartCoroutine.
		if (mCurState == TRANSITION_STATE.IN) 
		{
            tk2dUIManager.Instance.InputEnabled = true;
			
			// State is set before the callbacks so their handlers see isTransitioning as false and
			// can start another transition.
			mCurState = TRANSITION_STATE.IN_DONE;

			if (mTransition != null)
			{
				mTransition.OnTransitionInDone();
			}

			if (mOnTransitionInDoneEvent != null)
			{
				mOnTransitionInDoneEvent();
			}
		}
		else 
		{
			mCurState = TRANSITION_STATE.OUT_DONE;

			if (mTransition != null)
			{
				mTransition.OnTransitionOutDone();
			}
			
			if (mOnTransitionOutDoneEvent != null)
			{
				mOnTransitionOutDoneEvent();
			}
			
			// The level loads after all out-done callbacks, and the transition objects survive it
			// because they sit under this persistent object.
			Application.LoadLevel(mSceneNext);
		}
	}
	
	//------------------------------------------
	public void GlobalTintReset() 
	//------------------------------------------
	{
		Shader.SetGlobalColor("_GlobalTint", Color.white);
	}
	
	//------------------------------------------
	public void SetNextScene(string scene, SceneMgr.TRANSITION transType = TRANSITION.FADE) 
	//------------------------------------------
	{
		// Ignored when the scene is already the pending target or a transition is running.
		if (mSceneNext == scene || isTransitioning) 
		{
			return;
		}
		
		// Previous and next scene are updated before the transition starts, so mOnNextScene
		// receives the new target.
		mScenePrev = mSceneNext;
		mSceneNext = scene;

		TransitionOut(transType);

		if (mOnNextScene != null)
		{
			mOnNextScene(mSceneNext);
		}
	}
	
	//------------------------------------------
	public void SceneReload(SceneMgr.TRANSITION transType = TRANSITION.FADE) 
	//------------------------------------------
	{
		// mSceneNext is not changed, so the OUT transition reloads the last scene requested.
		TransitionOut(transType);

		if (mOnNextScene != null)
		{
			mOnNextScene(mScenePrev);
		}
	}
	
	//------------------------------------------
	public void TransitionIn(SceneMgr.TRANSITION transType = TRANSITION.FADE)
	//------------------------------------------
	{
		if (isTransitioning)
		{
			return;
		}

		// State is set before TransitionInit because the FADE durations depend on it.
		mCurState = TRANSITION_STATE.IN;
		
		TransitionInit(transType);

		StartCoroutine(OnTransition());
	}

	//------------------------------------------
	public void TransitionOut(SceneMgr.TRANSITION transType = TRANSITION.FADE) 
	//------------------------------------------
	{
		if (isTransitioning)
		{
			return;
		}

		mCurState = TRANSITION_STATE.OUT;
		
		TransitionInit(transType);
				
		StartCoroutine(OnTransition());
	}
	
	//------------------------------------------
	private void TransitionInit(SceneMgr.TRANSITION transType)
	//------------------------------------------
	{
		// When the type is the same as last time, the existing transition object is kept and
		// reused instead of rebuilt.
		bool isChanged = true;

		if (mTransitionType == transType)
		{
			isChanged = false;
		}

		mTransitionType = transType;

		if (mTransition != null && isChanged)
		{
			mTransition.UnInit();
		}

		// Durations in seconds are 0.75 by default (IRIS), 0.5 for FADE IN, 0.25 for FADE OUT, 1.0
		// for WAVE and 0.75 for PIXELLATE.
		float t = 0.75f;
		
		switch (mTransitionType)
		{
			case TRANSITION.FADE:
				
				if (isChanged)
				{
					mTransition = new TransFade();
				}
				
				if (mCurState == TRANSITION_STATE.IN)
				{
					t = 1.0f - 0.5f;
				}
				else
				{
					t = 1.0f - 0.75f;
				}
				
				break;
				
			case TRANSITION.WAVE:

				if (isChanged)
				{
					mTransition = new TransWave();
				}

				t = 1.0f;
				break;
				
			case TRANSITION.PIXELLATE:

				if (isChanged)
				{
					mTransition = new TransPixellate();
				}

				t = 0.75f;
				break;
				
			case TRANSITION.IRIS:

				if (isChanged)
				{
					mTransition = new TransIris();
				}
				
				break;
				
			default:
				// NONE and any unlisted value drop the transition object, so OnTransition skips
				// the animation.
				mTransition = null;
				break;
		}

		mTransDur = t;
	}
}
