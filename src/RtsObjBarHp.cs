/*
 * A health bar that follows an RTS object on screen. Init binds the follow component to the
 * object's transform and renderers, then subscribes to its hit-point, position and pre-destroy
 * events. Each hit-point change updates the fill. The bar destroys itself when the object is about
 * to be destroyed.
 */
using UnityEngine;

public class RtsObjBarHp : MonoBehaviour {
    private tk2dUIProgressBar mBar;
    private Tk2dUIFollowTransform mFollowT;

    private void Awake() {
        mBar = GetComponent<tk2dUIProgressBar>();
        mFollowT = GetComponent<Tk2dUIFollowTransform>();
    }

    public void Init(AbstractRTSObject rtsOjb, Vector3 offsetPos) {
        Renderer[] rendererSet = rtsOjb.GetComponentsInChildren<Renderer>();
        mFollowT.FollowObjectSet(rtsOjb.transform, rendererSet, offsetPos);

        rtsOjb.mOnDestroyPre += OnRtsObjDestroyed;
        rtsOjb.mOnHitPtsUpdate += OnRtsObjHpUpdate;
        rtsOjb.mOnPosSet += OnRtsObjPosSet;
    }

    private void OnRtsObjHpUpdate(float hpCur, int hpMax) {
        GameObject goBar = mBar.gameObject;
        // E.g. 30 of 120 gives 0.25. If the bar is hidden, this update only shows it; if it is
        // already shown, it hides once hit points reach zero. The fill is set in both cases.
        float percent = hpCur / hpMax;
        //! POP IN 
        if (!goBar.activeSelf) {
            goBar.SetActive(true);
        }
        else if(percent <= 0) {
            goBar.SetActive(false);
        }
        //! Then show
        mBar.Value = percent;
    }

    private void OnRtsObjPosSet(Vector3 curPos) {
        mFollowT.PosSet();
    }

	private void OnRtsObjDestroyed(AbstractRTSObject rtsObj) {
        rtsObj.mOnDestroyPre   -= OnRtsObjDestroyed;
        rtsObj.mOnHitPtsUpdate -= OnRtsObjHpUpdate;
        Destroy(gameObject);
    }
}
