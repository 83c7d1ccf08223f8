/*
 * Routes player input to the main camera's pan and zoom component and offers scripted look-at and
 * zoom moves. Init must run before any input arrives; it also points Vectrosity and the path and
 * range line drawers at the line-path camera. Camera input stops while an RTS object is being
 * dragged and resumes when it is dropped or deselected. Each LateUpdate updates the camera and
 * then turns billboards toward it.
 */
using UnityEngine;
using System;

public class RtsGameContextCamera : RtsGameContext {
	[SerializeField] private Camera mCamLinePath;
	[SerializeField] private GameObject mFpsCounter;
	[SerializeField] private AnimationCurve mMoveCurve;
	private CameraPanRotZoomClamp mCam;
	private bool mInputProcess = true;

	public float zoomCur { get { return mCam.zoomCur; } }
	public Vector2 areaExtents { get { return mCam.areaExtents; } }
	public Transform camTransform { get { return mCam.transform; } }

	public override void Init(UnitMgrFacade facade, RtsGameContextMain parent) {
		base.Init(facade, parent);
		mCam = Camera.main.GetComponent<CameraPanRotZoomClamp>();
		mCam.mOnUpdated += OnCamUpdate;
		VectorManager.useDraw3D = true;
		Vectrosity.VectorLine.SetCamera3D(mCamLinePath);
		ClickDrawPath.CAMERA_TOP = mCamLinePath;
		LineRangeDisplay.CAMERA_TOP = mCamLinePath;
	}

	private void OnEnable() {
		if(null != mCam) {
			mCam.PanReset();
		}
	}

	public override void InputProcessUI(InputContext<RTSInputContext> inputContext) {}

	public override void InputProcessGame(InputContext<RTSInputContext> inputContext) {
		if(false == mInputProcess) {
			return;
		}

		switch(inputContext.curContext) {

		case RTSInputContext.CAM_ZOOM:
                // Zoom input is scaled by 500 for an orthographic camera and by 150 otherwise.
                if(mCam.camera.orthographic)
                {
                    mCam.Zoom(inputContext.deltaRange * 500f);
                }
                else
                {
				    mCam.Zoom(inputContext.deltaRange * 150f);
                }
				ProjectileBulletTracer.UPDATE_LINE_W = true;
				ShooterTracer.UPDATE_LINE_W = true;
			break;

		case RTSInputContext.TOUCH_BEGIN:
			mCam.PanReset();
			break;

		case RTSInputContext.SWIPE_RELEASE:
		case RTSInputContext.SWIPE2_RELEASE:
		case RTSInputContext.DRAG:
			Vector2 camGroundSz = mCam.CamWorldSzGet();
			Vector2 move = inputContext.deltaMove;
			// Drags pan with lerp 1, while swipe releases pan ten times as far with lerp 0.4.
			float lerp = 1f;
			if(inputContext.curContext == RTSInputContext.SWIPE_RELEASE ||
			   inputContext.curContext == RTSInputContext.SWIPE2_RELEASE) {
				move *= 10f;
				lerp = 0.4f;
			}
			// The move is scaled per axis by the camera's ground size. For example, a drag delta
			// of 0.1 across a view 200 units wide pans 20 units on x.
			move.x *= camGroundSz.x;
			move.y *= camGroundSz.y;
			mCam.Pan(move, lerp);
			break;
		}
	}

	public void LookAt(Vector3 target) {
		mCam.LookAt(target);
	}

	public void LookAtLerp(Vector3 target, float duration) {
		mCam.LookAtLerp(target, duration, mMoveCurve);
	}

	public void ZoomTarget(Vector3 targetPos, float zoomStart, float zoomTarget, float duration=1, System.Action OnDone=null) {
		LookAt(targetPos);
		ZoomTarget(zoomStart, zoomTarget, duration, OnDone);
	}

	public void ZoomTarget(float zoomStart, float zoomTarget, float duration=1, System.Action OnDone=null) {

		// Velocity is start minus target over the duration. IntroZoomOut's 10 to 20 over one
		// second gives -10 per second, applied each frame as -10 times the smooth delta time.
		float zoomDif = zoomStart - zoomTarget;
		float zoomVel = zoomDif / duration;

		mCam.ZoomSet(zoomStart);

		// The velocity, duration and callback reach OnZoomOutUpdate through its parameter array,
		// in that order.
		StartCoroutine(Util.ExecuteWithDuration(duration, OnZoomOutUpdate, zoomVel, duration, OnDone));
	}

	public void IntroZoomOut(Vector3 startPos, float duration=1, System.Action OnDone=null) {
		ZoomTarget(startPos, 10f, 20f, duration, OnDone);
	}

	private void OnZoomOutUpdate(float curT, object[] param) {
		float dif = (float)param[0];
		float dur = (float)param[1];
		System.Action OnDone = (System.Action)param[2];

		mCam.Zoom(dif*Time.smoothDeltaTime, true);

		// OnDone fires only on an update whose time equals the duration exactly.
		if(curT == dur && null != OnDone) {
			OnDone();
		}
	}

	private void OnCamUpdate() {
		Tk2dUIFollowTransform.UPDATE = true;
	}

	private void LateUpdate() {
		// Cleared before CamUpdate, so it ends the frame true only if the camera's update event
		// fires after this point.
		Tk2dUIFollowTransform.UPDATE = false;
		mCam.CamUpdate();

		if(mCam.deltaZoom < 0.01f) {
			ProjectileBulletTracer.UPDATE_LINE_W = false;
			ShooterTracer.UPDATE_LINE_W = true;
		}

		Billboard.SetLookRotation(mCam.transform);
	}

	public override object ProcessMsg(RtsGameContextMain.MSG msg, params object[] param) {

		switch(msg) {
		case RtsGameContextMain.MSG.ON_RTS_OBJ_DRAGGED:
			mInputProcess = false;
			break;
		case RtsGameContextMain.MSG.ON_RTS_OBJ_DROPPED:
		case RtsGameContextMain.MSG.ON_RTS_OBJ_DESELECTED:
			mInputProcess = true;
			break;
		}

		return null;
	}
}
