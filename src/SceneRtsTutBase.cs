/*
 * Supplies the shared tools the tutorial steps build on: a message label, a bouncing arrow placed
 * in UI space or over a world point, waits for a dismissed message or a camera move, and a skip
 * button. While a wait runs, it sets mPumpInputToGame to false every frame and back to true when
 * done, so game input is held for that span. The arrow reuses the label's material, tinted white
 * in OnAwake. Skipping stops every coroutine on this component and sends the player to the defence
 * setup scene with the tutorial marked done.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Base tutorial scene class
/// </summary>
public class SceneRtsTutBase : SceneRtsGameBase
{
	////////////////////////////////////////////////////////
	// SerializeField
	////////////////////////////////////////////////////////
    [SerializeField]
    LblMsg                                  mLblMsg;
    [SerializeField]
    Tk2dBounce                              mArrow;
    [SerializeField]
    RtsGameContextCamera                    mContextCam;
    [SerializeField]
    tk2dUIItem                              mBtnSkip;
    Camera                                  mCamUI;
    ////////////////////////////////////////////////////////
	// scene base
	////////////////////////////////////////////////////////
    override protected void OnAwake()
    {
        mCamUI = tk2dCamera.Instance.GetComponent<Camera>();

        {   // color label and arrow
            // Renderer.material gives the label its own material instance; assigning that same
            // instance to the arrow makes the two share it, so both carry the white tint.
            Material material = mLblMsg.GetComponent<Renderer>().material;
            material.SetColor("_GlobalTint", Color.white);
            mArrow.GetComponent<tk2dSprite>().GetComponent<Renderer>().material = material;
            // Stays hidden until a step places it with ArrowPosSet.
            mArrow.gameObject.SetActive(false);
        }

        mBtnSkip.OnClick += OnSkip;
    }
    override protected void OnStart()
    {
    }
    override protected void OnDisableExt() {}
    override protected void OnUpdate() {}
    override protected void OnInputProcessGame(InputContext<RTSInputContext> input) {}
    override protected void OnInputProcessUI(InputContext<RTSInputContext> input) {}
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    protected IEnumerator   WaitForMsg(string msg)
    {
        // The one-frame wait puts the first SELECT check at least a frame after the caller's own
        // input; the loop then ends on the first frame the input context is SELECT.
        yield return new WaitForEndOfFrame();
        // The continue prompt from the string table is appended to every message.
        mLblMsg.ContentSet(msg + StringDefs.StrGet(STR_DEF.MSG_CONTINUE), 0.3f);
        while(mInputContext.curContext != RTSInputContext.SELECT)
        {
            mPumpInputToGame = false;
            yield return new WaitForEndOfFrame();
        }
        mPumpInputToGame = true;
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    protected IEnumerator   WaitForCameraMove(Transform trans, float duration, float targetZoom = -1)
    {
        // elapsedTime sums Time.smoothDeltaTime, so the wait follows smoothed frame time; with
        // duration 1 at a steady 60 frames per second it ends after about 60 frames.
        float elapsedTime = 0;
        mContextCam.LookAtLerp(trans.position, duration);
        // -1 is the default and means the zoom is left unchanged.
        if (targetZoom != -1) mContextCam.ZoomTarget(mContextCam.zoomCur, targetZoom, duration, null);
        while(elapsedTime < duration)
        {
            elapsedTime += Time.smoothDeltaTime;
            mPumpInputToGame = false;
            yield return new WaitForEndOfFrame();
        }
        mPumpInputToGame = true;
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    protected void      ArrowPosSet(Vector3 pos, float ang = 0f)
    {
        // Depth is forced to -0.5 whatever the caller passed, including any depth carried over by
        // WorldToUiPos.
        pos.z = -0.5f;
        mArrow.gameObject.SetActive(true);
        mArrow.position = pos;
        mArrow.ang      = ang;
	}
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    protected void      ArrowPosSetWorld(Vector3 worldPos, float ang = 0f, Vector3 offset = default)
    {
        Vector3 uiPos = WorldToUiPos(worldPos, offset);
        ArrowPosSet(uiPos, ang);
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    protected void ArrowShow(bool show)
    {
        mArrow.gameObject.SetActive(show);
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    private Vector3 WorldToUiPos( Vector3 target, Vector3 offset )
    {
        // Projects through the main camera into screen space, then back out through the UI camera;
        // the screen z, the distance from the main camera, is reused as the UI-space depth.
        Vector3 screenPos = Camera.main.WorldToScreenPoint( target + offset );
        Vector3 wPos      = mCamUI.ScreenToWorldPoint( screenPos );
        return wPos;
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    protected void      LblContentSet(string content)
    {
        mLblMsg.ContentSet(content, 0.3f);
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void OnSkip()
    {
        mPumpInputToGame = false;
        // Stops every coroutine on this component, which includes the running sequence step and
        // any wait inside it, before the scene change.
        base.StopAllCoroutines();
        GlobalDataGame.Instance.isTutorialCompleted = true;
        SceneMgr.Instance.overlayColor = Color.white;
        SceneMgr.Instance.SetNextScene( "SceneRTSGameDefenceSetup", SceneMgr.TRANSITION.FADE );
    }
}
