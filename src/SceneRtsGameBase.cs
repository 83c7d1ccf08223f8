/*
 * Shared scene base. Awake builds the input context, finds the unit manager and game context among
 * children, initialises the game and only then calls OnAwake, so subclasses can use mGameAbstract
 * there. Each frame, Update evaluates input, sends it to either the game handlers or the UI
 * handlers, then calls OnUpdate.
 */
using UnityEngine;

public abstract class SceneRtsGameBase : MonoBehaviour
{
	[SerializeField] private BGM mBgm = BGM.NONE;

	protected InputContext<RTSInputContext> mInputContext;
	protected UnitMgrFacade mUnitMgrFacade;
	protected RtsGameContextMain mGameAbstract;
	/// <summary>
	/// Set on touch begin to the pressed tk2d UI item and cleared only on idle, so a whole gesture
	/// that began on a UI item stays routed to UI.
	/// </summary>
	private tk2dUIItem mCurUiItmPressed;
	protected bool mPumpInputToGame = true;

	abstract protected void OnAwake();
	abstract protected void OnStart();
	abstract protected void OnDisableExt();
	abstract protected void OnUpdate();
	abstract protected void OnInputProcessGame(InputContext<RTSInputContext> input);
	abstract protected void OnInputProcessUI(InputContext<RTSInputContext> input);

	void Awake()
	{
		mInputContext = new InputContextMobile();
		mUnitMgrFacade = GetComponentInChildren<UnitMgrFacade>();
		mGameAbstract = GetComponentInChildren<RtsGameContextMain>();
		mGameAbstract.Init();
		Shader.SetGlobalColor("_GlobalTint",Color.white);
		SceneMgr.Instance.mOnNextScene += OnNextScene;
		OnAwake();
	}

	void OnDisable()
	{
		SceneMgr sceneMgr = SceneMgr.Instance;
		// SceneMgr.Instance is checked for null because the scene manager may already be gone when
		// this object is disabled.
		if(sceneMgr != null) sceneMgr.mOnNextScene -= OnNextScene;
		OnDisableExt();
	}

	void Start()
	{
		OnStart();
		SceneMgr.Instance.TransitionIn(SceneMgr.TRANSITION.FADE);
		AudioMgrDORVAVIA.Instance.Play(mBgm,2f);
	}

	virtual protected void OnNextScene(string scene)
	{
		FadeOutBgm();
	}

	protected void FadeOutBgm()
	{
		AudioMgrDORVAVIA.Instance.FadeOut(SceneMgr.Instance.transitionDuration * 0.5f);
	}

	void Update()
	{
		mInputContext.Evaluate();

		switch(mInputContext.curContext)
		{
			case RTSInputContext.IDLE:
				mCurUiItmPressed = null;
				break;

			case RTSInputContext.TOUCH_BEGIN:
				mCurUiItmPressed = tk2dUIManager.Instance.PressedUIItem;
				break;
		}

		OnUpdatePre();

		// Game input needs all three: no modal window up, mPumpInputToGame set, and a touch that
		// did not start on a UI item.
		if(!WndModal.isModalUp && mPumpInputToGame && mCurUiItmPressed == null)
		{
			OnInputProcessGame(mInputContext);
			mGameAbstract.InputProcessGame(mInputContext);
		}
		else
		{
			OnInputProcessUI(mInputContext);
			mGameAbstract.InputProcessUI(mInputContext);
		}

		OnUpdate();
	}

	virtual protected void OnUpdatePre() {}
}
