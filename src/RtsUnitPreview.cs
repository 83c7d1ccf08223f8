/*
 * Shows a ghost preview of a structure or decoration under the cursor and tints the preview
 * material green or red for placement validity. StructureSet and DecoSet hide the previous preview
 * and pick the new one by enum index. They then raycast it onto land and give its trigger
 * component to the overlap checker, whose placeable callback drives the tint. UnitPosSet also
 * accepts sea hits but hides the preview when a land unit is over sea or a sea unit is over land.
 * Done hides the preview and disables this component.
 */
using UnityEngine;

public class RtsUnitPreview : MonoBehaviour {
    [SerializeField]
    private Material mMatPreview;
    [SerializeField]
    private LayerMask mUnWalkableLayer;
    [SerializeField]
    private CollisionOverlapChk mOverlapChk;
    [EnumArrayMapAttribute(typeof(UNITS))]
    public Transform[] mUnitPreviews;
    [EnumArrayMapAttribute(typeof(STRUCTURES))]
    public Transform[] mStructurePreview;
    [EnumArrayMapAttribute(typeof(DECORATIONS))]
    public Transform[] mDecoPreview;
    
    private Transform mUnitPreviewCur;
    private bool mValid;

    public  Transform previewUnit {
        get {
            return mUnitPreviewCur;
        }
    }

    public bool show {
        get {
            if(mUnitPreviewCur != null) {
                return mUnitPreviewCur.gameObject.activeSelf;
            }
            return false;
        }
        set {
            if(mUnitPreviewCur != null) {
                mUnitPreviewCur.gameObject.SetActive(value);
            }
        }
    }

    public bool isValid {
        get {
            return mValid;
        }
        set {
            ValidSet(value, true);
        }
    }

    private void Awake() {
        // Forcing applies the tint regardless of the cached flag.
        ValidSet(true, true);
        mOverlapChk.mOnPlaceable += OnStructurePlaceable;
    }

    public void StructureSet(STRUCTURES type, Vector2 scrnPos) {
        if(mUnitPreviewCur != null) {
            mUnitPreviewCur.gameObject.SetActive(false);
        }
        mUnitPreviewCur = mStructurePreview[(int)type];
        PreviewItmSetup(scrnPos);
    }

    
    public void DecoSet(DECORATIONS type, Vector2 scrnPos) {
        if(mUnitPreviewCur != null) {
            mUnitPreviewCur.gameObject.SetActive(false);
        }
        mUnitPreviewCur = mDecoPreview[(int)type];
        PreviewItmSetup(scrnPos);
    }

    private void PreviewItmSetup(Vector2 scrnPos) {
        // Not forced, so the material is recolored only if the last state was invalid.
        ValidSet(true, false);
        UnitPosSetRayCast(scrnPos);
        mOverlapChk.CollisionListenerSet(mUnitPreviewCur.GetComponent<CollisionTriggerEvent>());
    }

    public void UnitPosSetRayCast(Vector2 scrnPos) {
        if (mUnitPreviewCur == null)
            return;
        Ray ray          = Camera.main.ScreenPointToRay(scrnPos);
        RaycastHit hit;
        GlobalDataGame gdGame = GlobalDataGame.Instance;
        // Only land counts here; a miss leaves the preview where it was.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, gdGame.layerLand)) {
            mUnitPreviewCur.position = hit.point;
        }
    }

    public void UnitPosSet(Vector2 scrnPos) {
        if(mUnitPreviewCur == null)
            return;
        Ray ray          = Camera.main.ScreenPointToRay(scrnPos);
        RaycastHit hit;
        GlobalDataGame gdGame = GlobalDataGame.Instance;
        if(Physics.Raycast(ray, out hit, Mathf.Infinity, gdGame.layerLand | gdGame.layerSea)) {
            // Turns the hit layer's index into a one-bit mask; the equality checks below hold only
            // when the land or sea mask is exactly that one layer.
            LayerMask layerCache = 1 << hit.collider.gameObject.layer;
            // The tag decides which surface is allowed; previews with any other tag show on both
            // land and sea.
            if(mUnitPreviewCur.tag == "UNIT_LAND" || mUnitPreviewCur.tag == "UNIT_LAND_INFANTRY") {
                if(layerCache == gdGame.layerSea) {
                    show = false;
                    return;
                }
            }
            else if(mUnitPreviewCur.tag == "UNIT_SEA") {
                if(layerCache == gdGame.layerLand) {
                    show = false;
                    return;
                }
            }
            // A valid hit resets validity to true, which a later placeable callback can turn back
            // to false.
            ValidSet(true, false);
            show = true;
            Vector3 hitPos = hit.point;
            mUnitPreviewCur.position = hitPos;
        }
        else {
            show = false;
        }
    }

    /// <summary>
    /// Clears the current preview, so show and the position methods do nothing until the next Set
    /// call.
    /// </summary>
    public void Done() {
        if(mUnitPreviewCur != null) {
            mUnitPreviewCur.gameObject.SetActive(false);
        }
        mUnitPreviewCur = null;
        enabled = false;
    }

    private void ValidSet(bool isValid, bool force = false) {
        if(!force && mValid == isValid)
            return;
        mValid         = isValid;
        Color col      = mValid ? Color.green : Color.red;
        col.a          = 0.5f;
        mMatPreview.color = col;
    }

    private void OnStructurePlaceable(bool placeable) {
        ValidSet(placeable);
    }
}
