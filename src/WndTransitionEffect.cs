/*
 * Base class for the pieces a WndTransition drives. Init caches the transform and the tk2dCamera
 * instance, then calls the subclass's OnInit. Subclasses react to begin, to each frame's ratio and
 * to end.
 */
using UnityEngine;

[RequireComponent(typeof(WndTransition))]
public abstract class WndTransitionEffect : MonoBehaviour 
{
    protected Transform mTransform;
    protected tk2dCamera mUiCam;

    public virtual void Init()
    {
        mTransform = GetComponent<Transform>();
        mUiCam = tk2dCamera.Instance;
        OnInit();
    }
    
    public virtual void OnItmUpdate(tk2dTextMesh lbl)
    {}
    
    public virtual void OnItmUpdate(tk2dBaseSprite sprite)
    {}

    public abstract void OnInit();
    public abstract void OnTransitionBegin(bool transIn);
    public abstract void OnTransitionUpdate(bool transIn, float curRatio);
    public abstract void OnTransitionEnd(bool transIn);
}
