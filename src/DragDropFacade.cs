/*
 * Runs drag and drop between registered draggable and droppable items from input context events. A
 * drag begin picks the first draggable item whose bounds contain the pointer's world position and
 * remembers the grab offset. Each drag event moves that item, and a drop or swipe release tests it
 * against the drop targets, then clears the drag state. Both item lists must be assigned through
 * dragItms and dropItms before input arrives or ResetItems is called.
 */
using UnityEngine;
using System.Collections.Generic;

// Allows input system to interact with media for drag & drop
public class DragDropFacade : MonoBehaviour 
{
    [SerializeField]
    Camera mCamRef;
    
    List<IDraggable> mDragItms;
    List<IDroppable> mDropItms;

    IDraggable mDragItmCur;
    Vector3 mDragItmOffset;
    Transform mTrans;
    Transform mCamTrans;
    bool mDragEnable = true;

    public event System.Action<IDraggable> OnDragBegin;
    public event System.Action<IDraggable, Vector3> OnDragged;
    public event System.Action<IDraggable> OnDragEnd;    
    public event System.Action<IDroppable, IDraggable> OnDropped;

    public bool dragEnabled
    {
        set { mDragEnable = value; }
    }

    public IDraggable[] dragItms
    {
        set { mDragItms = new List<IDraggable>(value); }
    }

    public IDroppable[] dropItms
    {
        set { mDropItms = new List<IDroppable>(value); }
    }

    void Awake()
    {
        mTrans = GetComponent<Transform>();
        mCamTrans = mCamRef.transform;
    }

    void OnDisable()
    {
        if( mDragItmCur != null) // Force stop on drag item
        {
            // This calls the item's own OnDragEnd but does not raise this component's OnDragEnd
            // event.
            mDragItmCur.OnDragEnd();
            mDragItmCur = null;
        }
    }

    public void InputProcess(InputContext<RTSInputContext> inputContext)
    {
        if (!this.enabled) return; // for some reason "UIButton" has it's own policy on enabled/disable status. see: http://www.tasharen.com/forum/index.php?topic=3757.0
        
        switch( inputContext.curContext )
        {
            case RTSInputContext.DRAG_BEGIN:
                DragItmEval(ScrnToWorldlPosGet(inputContext.scrnPosCur));
            break;

            case RTSInputContext.DRAG:
                Vector3 posWorldCur = ScrnToWorldlPosGet(inputContext.scrnPosCur);
                Debug.DrawLine(mCamTrans.position, posWorldCur, Color.red);
                if (mDragItmCur != null)
                {
                    // OnDragged fires even while dragging is disabled. Only the item's movement
                    // depends on mDragEnable.
                    if (OnDragged != null) OnDragged(mDragItmCur, posWorldCur);
                    
                    if (mDragEnable)
                    {
                        // Subtracting the stored offset keeps the point that was grabbed under the
                        // pointer instead of snapping the item's pivot to it.
                        Vector3 posNew = posWorldCur - mDragItmOffset;
                        mDragItmCur.pos = posNew;
                        mDragItmCur.OnDrag();
                    }
                }
            break;

            case RTSInputContext.DROP:
            case RTSInputContext.SWIPE_RELEASE:
                if( mDragItmCur != null )
                {
                    if (mDragEnable)
                    {
                        DropEval();
                    }
                }
                // Every release clears the current item and turns dragging back on, whether or not
                // a drop was evaluated.
                mDragItmCur = null;
                mDragEnable = true;
            break;
        }
    }

    Vector3 ScrnToWorldlPosGet( Vector3 scrnPos )
    {
        Vector3 camPos = mCamTrans.position;
        Ray ray = mCamRef.ScreenPointToRay(scrnPos);

        // Determine how far away to go based on dot of camera forward and ray normal
        float dot = Vector3.Dot(mCamTrans.forward, ray.direction);
        // The world point's distance comes from how far this object is from the camera. A ray
        // straight down the view (dot 1) uses exactly that distance, while a ray with dot 0.9
        // reaches 1.1 times as far.
        float distModifier = 1f + ( 1f - dot );
        float distance = Vector3.Distance(camPos, mTrans.position) * distModifier;

        return camPos + (ray.direction * distance);
    }

    public void ResetItems()
    {
        for (int i = 0; i < mDragItms.Count; i++)
        {
            mDragItms[i].Reset();
        }

        for (int i = 0; i < mDropItms.Count; i++)
        {
            mDropItms[i].Reset();
        }

        mDragItmCur = null;
    }

    IDraggable DragItmEval(Vector3 worldPos)
    {
        mDragItmCur = null; // reset
        
        for (int i = 0; i < mDragItms.Count; i++)
        {
            IDraggable cur = mDragItms[i];
            if( !cur.draggable )
            {
                continue;
            }

            // The list order decides which item wins when bounds overlap, because the first
            // containing item is taken.
            if (cur.bounds.Contains(worldPos))
            {
                mDragItmOffset = worldPos - cur.pos;
                cur.OnDragBegin();
                mDragItmCur = cur;

                if (OnDragBegin != null) OnDragBegin(cur);
                return cur;
            }
        }

        return null;
    }

    void DropEval()
    {
        IDroppable drop;
        if (IsDragItmWithinDrop(mDragItmCur, out drop))
        {
            mDragItmCur.OnDropped(drop);
            drop.OnDropped(mDragItmCur);

            if (OnDropped != null) OnDropped(drop, mDragItmCur);
            mDragItmCur = null;
        }
        else
        {
            mDragItmCur.OnDragEnd();
            if (OnDragEnd != null) OnDragEnd(mDragItmCur);
            mDragItmCur = null;
        }
    }

    public bool IsDragItmWithinDrop(IDraggable dragItmCur)
    {
        IDroppable itm;
        return IsDragItmWithinDrop(dragItmCur, out itm);
    }

    bool IsDragItmWithinDrop(IDraggable dragItmCur, out IDroppable dropResult)
    {
        for (int i = 0; i < mDropItms.Count; i++)        
        {       
            IDroppable drop = mDropItms[i];

            Bounds itm = dragItmCur.bounds;
            // A drop target needs both overlapping bounds with close centres and its own
            // acceptance through OnDropEval. The first target that passes wins.
            if( BoundIntersectEval(drop.bounds, itm, 1.25f) && drop.OnDropEval(dragItmCur))
            {
                dropResult = drop;
                return true;
            }
        }

        dropResult = null;
        return false;
    }

    bool BoundIntersectEval(Bounds drop, Bounds itm, float threshold )
    {
        if (drop.Intersects(itm))
        {
            Vector3 dif = drop.center - itm.center;
            // The centres must lie within 1.25 times the drop extents on every axis. For drop
            // extents of 2, each centre difference must be under 2.5.
            Vector3 dropBoundScaled = drop.extents * threshold;

            if (Mathf.Abs(dif.x) < dropBoundScaled.x &&
                Mathf.Abs(dif.y) < dropBoundScaled.y &&
                Mathf.Abs(dif.z) < dropBoundScaled.z)
            {
                return true;
            }
        }

        return false;
    }
}
