/*
 * Lets the user press on this object's collider and then either drag it or turn it about z. A
 * mouse-down raycast that hits the collider records grab offsets and raises the click event. While
 * the button is held, move mode follows the pointer in the parent's space, and rotate mode turns
 * the angle swept from the press point into a target rotation. Releasing after a successful grab
 * raises the drag-done event. In rotate mode, every frame eases the local rotation toward the
 * target.
 */
using UnityEngine;
using Activate.Unity.Util;

public class DragRotate : MonoBehaviour
{
    public delegate void OnActionDone(DragRotate curItm);
    public event OnActionDone mOnClickEvent;
    public event OnActionDone mOnDragDoneEvent;

    [SerializeField]
    private bool mIsRotate;

    private Collider mCollider;

    private bool mIsMouseDown;
    private Vector3 mOffset = Vector3.zero;

    private Quaternion mRotDest = Quaternion.identity;
    private float mRotVel = 10.0f;
    private Vector3 mRotOffset = Vector3.zero;
    private Quaternion mRotCur = Quaternion.identity;

    public bool isRotate
    {
        get { return mIsRotate; }
        set
        {
            mIsRotate = value;
        }
    }

    protected virtual void Awake()
    {
        // Only the first collider found among the children counts as a hit for this object.
        mCollider = GetComponentInChildren<Collider>();
        if (mCollider == null)
            Debug.LogError("Collider is missing; Please attach a collider");
    }

    /// <summary>
    /// Disabling cancels any grab and also turns rotate mode off.
    /// </summary>
    protected virtual void OnDisable()
    {
        mIsMouseDown = false;
        mIsRotate = false;
    }

    protected virtual void Start() 
    {
        mRotCur = transform.localRotation;
        mRotDest = mRotCur;
    }

    protected virtual void Update()
    {
        // Depth along z from the camera, used to unproject the mouse onto this object's plane.
        float distZCamToSelf = Mathf.Abs(Camera.main.transform.position.z - this.transform.position.z);
        
        if (Input.GetMouseButtonDown(0))
        {
            // Set on every press, even one that misses the collider; it is the reference vector
            // for the rotation angle.
            Vector3 rotDown = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distZCamToSelf));
            mRotOffset = rotDown - transform.position;

            RaycastHit rayHit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out rayHit, Mathf.Infinity))
            {
                if (rayHit.collider == mCollider)
                {
                    // Keeps the grabbed point under the pointer instead of snapping the pivot to
                    // it.
                    mOffset = rayHit.point - this.transform.position;
                    // Target angles are added to the rotation held at grab time.
                    mRotCur = transform.localRotation;
                    mIsMouseDown = true;

                    if (mOnClickEvent != null)
                        mOnClickEvent(this);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (mIsMouseDown)
            {
                if (mOnDragDoneEvent != null)
                    mOnDragDoneEvent(this);
            }

            mIsMouseDown = false;
        }

        if (mIsMouseDown)
        {
            Vector3 input = Input.mousePosition;
            Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(input.x, input.y, distZCamToSelf));
            Debug.DrawLine(Camera.main.transform.position, mouseWorldPos, Color.green);

            if (!mIsRotate)
            {
                mouseWorldPos -= mOffset;
                if (this.transform.parent != null)
                    mouseWorldPos = this.transform.parent.InverseTransformPoint(mouseWorldPos);
                // Keeps the current local z so the drag stays in one plane.
                mouseWorldPos.z = this.transform.localPosition.z;
                this.transform.localPosition = mouseWorldPos;
            }
            else
            {
                Vector3 rotDirCur = mouseWorldPos - transform.position;

                float signAngle = Activate.Unity.Util.Rotation.AngleDir(mRotOffset, rotDirCur, Vector3.forward);
                float angle = Vector3.Angle(mRotOffset, rotDirCur);

                // Maps the unsigned angle into a 0 to 360 sweep; 30 degrees on the negative side
                // becomes 330.
                if (signAngle == -1f)
                {
                    angle = 360.0f - angle;
                }

                // Compares the pointer's distance with its distance at press time. Below 0.4 the
                // speed halves each frame, otherwise it doubles, and it is clamped to 5 to 15, so
                // it settles at 5 near the pivot and at 15 elsewhere.
                float vecMag = rotDirCur.magnitude / mRotOffset.magnitude;
                int velMin = 5;
                int velMax = 15;
                if (vecMag < 0.4f)
                    mRotVel *= 0.5f;
                else
                    mRotVel *= 2f;

                if (mRotVel < velMin)
                    mRotVel = velMin;
                else if (mRotVel > velMax)
                    mRotVel = velMax;

                mRotDest = Quaternion.Euler(
                    new Vector3(
                        0, 
                        0, 
                        mRotCur.eulerAngles.z + angle));
            }
        }

        // Runs whenever rotate mode is on, so the object keeps easing after release. At 60 fps and
        // speed 15 the blend factor is 0.25 per frame.
        if (mIsRotate)
            transform.localRotation = Quaternion.Slerp(transform.localRotation, mRotDest, Time.deltaTime * mRotVel);
    }

}
