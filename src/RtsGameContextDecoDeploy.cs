/*
 * Places one decoration interactively. DecoTypeSet picks the type, shows a preview at the screen
 * centre and attaches the yes/no panel to it. A drag starts only when the press raycasts onto the
 * preview itself, and the preview then follows the pointer by raycast. Deploy creates the
 * decoration at the preview's pose if it is shown and valid. Yes raises mOnPlace. No hides the
 * preview and clears the type.
 */
using UnityEngine;

public class RtsGameContextDecoDeploy : RtsGameContext {
    /// <summary>
    /// Sentinel meaning no type is chosen; while set, DRAG_BEGIN is ignored.
    /// </summary>
    const DECORATIONS NO_DECORATION = DECORATIONS.NONE;

    public event System.Action mOnDragBegin;
    public event System.Action mOnDrop;

    public event System.Action<RtsObjectDeco> mOnDeployed;

    [SerializeField] RtsUnitPreview mUnitPreviewer;
    [SerializeField] LayerMask mLayer;

    protected bool previewValid {
        get { return mUnitPreviewer.isValid; } 
        set { mUnitPreviewer.isValid = value; }
    }

    /// <summary>
    /// Set on DRAG_BEGIN to whether the press hit the preview, and cleared on IDLE; DRAG and DROP
    /// act only while it is true.
    /// </summary>
    bool mDragged = true;
    DECORATIONS mDecoType = NO_DECORATION;

    public DECORATIONS curDecoType { get { return mDecoType; } }



    public RtsGameContextDecoDeploy() {}

    //===========================================
    //	MonoBehaviour
    //===========================================
    public override void Init(UnitMgrFacade facade, RtsGameContextMain parent) {
        base.Init(facade, parent);
        // Needs mPanelYesNo assigned before Init runs, since the handler is wired here.
        mPanelYesNo.mOnBtnClick += OnPanelYesNoClick;
    }

    [SerializeField] PanelYesNo mPanelYesNo;
    //===========================================
    //  RtsGameCotext
    //===========================================
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext){
        switch(inputContext.curContext){
            case RTSInputContext.IDLE:{
                mDragged = false;
            }break;
            case RTSInputContext.DRAG_BEGIN:{
                if (mDecoType != NO_DECORATION && mUnitPreviewer.show) {
                    mDragged = IsDecoDragged(inputContext.scrnPosCur);
                    if (mDragged && mOnDragBegin != null) {
                        mOnDragBegin();
                    }
                }

            }break;
            case RTSInputContext.DRAG:{
                if (mUnitPreviewer.show && mDragged) {
                    mUnitPreviewer.UnitPosSetRayCast(inputContext.scrnPosCur);
                }
            }break;
            case RTSInputContext.DROP:{
                if (mDragged && mOnDrop != null) {
                    mOnDrop();
                }
            }break;
        }
    }

    public override void InputProcessUI(InputContext<RTSInputContext> inputContext){
    }

    //===========================
    //  FUNC
    //===========================
    bool IsDecoDragged(Vector3 scrnPos) {
        Ray ray = Camera.main.ScreenPointToRay(scrnPos);
        RaycastHit hit;

        // Casts up to 20000 units against mLayer only. The result is true only when the hit
        // collider belongs to the preview's own GameObject, so a collider on a child object does
        // not count.
        if (Physics.Raycast (ray, out hit, 20000, mLayer)) {
            return mUnitPreviewer.previewUnit.gameObject == hit.collider.gameObject;    
        }

        return false;
    }

    public void DecoTypeSet(DECORATIONS type) {
        mDecoType = type;
        // The preview starts at the centre of the screen.
        mUnitPreviewer.DecoSet(type, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
        PreviewShow(true);
        mPanelYesNo.BtnSetup(mUnitPreviewer.previewUnit.transform, mUnitPreviewer.previewUnit.GetComponentsInChildren<Renderer>(), 150.0f);
    }

    public bool Deploy() {
        // Needs both a visible and a valid preview; otherwise it shows a notice and returns false.
        if (mUnitPreviewer.show && mUnitPreviewer.isValid) {
            RtsObjectDeco cur = mUnitMgrFacade.DecoCreate(
                mDecoType, 
                mUnitPreviewer.previewUnit.position,  
                mUnitPreviewer.previewUnit.rotation.eulerAngles 
            );

            // Hiding the preview makes a second Deploy fail until DecoTypeSet is called again;
            // mDecoType is kept.
            PreviewShow(false);

            if (mOnDeployed != null) {
                mOnDeployed(cur);
            }

            return true;
        } else {
            Notifier.Instance.Show("Decoration Not Placeable", Color.red); 
            return false;
        }
    }

    public event System.Action mOnPlace;
    public event System.Action mOnCancel;

    void OnPanelYesNoClick(PanelYesNo.BTN btn) {
        switch (btn) {
            case PanelYesNo.BTN.YES: {
                if (mOnPlace != null) {
                    mOnPlace();
                }
            } break;
            case PanelYesNo.BTN.NO: {
                PreviewShow(false);

                if (mOnCancel != null) {
                    mOnCancel();
                }
                // Cleared after mOnCancel, so handlers can still read curDecoType.
                mDecoType = DECORATIONS.NONE;
            } break;
        }
    }

    void PreviewShow(bool show) {
        // Keeps the yes/no panel's active state in step with the preview.
        mUnitPreviewer.show = show;
        mPanelYesNo.gameObject.SetActive(show);
    }
}
