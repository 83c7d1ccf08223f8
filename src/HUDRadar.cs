/*
 * Drives a rotating radar sweep. While scanning, Update advances the sweep angle, passes the arc
 * width and angle to the material, and reveals any pooled target whose direction from the centre
 * lies within about 8 degrees of the sweep. Clicks on targets or inside the radar disc are
 * forwarded as events only while scanning is on. Each dispatch first claims a slot from
 * HUDRadarSlot; with no free slot, the slot-unavailable event fires and null is returned.
 * DispatcherRemove returns the dispatcher to its pool and asks the same slot to replenish after
 * the given delay.
 */
using UnityEngine; 
using System.Collections.Generic;

public class HUDRadar : MonoBehaviour {
    public event System.Action<Vector2> mOnRadarClicked;
    public event System.Action<RadarTarget> mOnTargetClicked;
    public event System.Action mOnSlotUnAvailable; //No more slots.

    /// <summary>
    /// Write-only; when false, Update and both click handlers return early.
    /// </summary>
    public bool scanning { set { mScanning = value; } }

    /// <summary>
    /// Radius of the clickable disc; clicks farther than this from the centre are ignored.
    /// </summary>
    [SerializeField] private float mRadius = 1f;
    [SerializeField] private Renderer mRenderer;	
	[SerializeField] private float mAngVel;	
	[SerializeField] private Transform mTargetContainer;
	[SerializeField] private PoolRadarTargetDispatcher mPoolDispatcher;	
	[SerializeField] private PoolRadarTarget mPoolTargets;
	[SerializeField] private PoolParticleSystem mPoolParticle;
    [SerializeField] HUDRadarSlot mSlot;
    [SerializeField] Vector2 mTargetExtentsBound;
    [SerializeField] tk2dUIItem mRadarBg;
    [SerializeField] Camera mCamUI; //Eval inputPos from mCamUI then normalize it out. 

	private float mCurAng;
	/// <summary>
	/// Full arc width, read once from the material; the visible arc grows from 0 up to this during
	/// the first turn.
	/// </summary>
	private float mRange;
	private Material mMat;	
    private Transform mTrans;
    private Vector3 mCurScannerDir;
    private bool mScanning;

    void Awake(){
        mTrans = GetComponent<Transform>();
        // Renderer.material returns an instance for this renderer, so the float changes below do
        // not touch the shared asset.
        mMat = mRenderer.material;
        mRange = mMat.GetFloat("_ArcRange");
        // The configured width is kept in mRange and the material starts with no arc, so the sweep
        // visibly opens up.
        mMat.SetFloat("_ArcRange", 0f);
        mRadarBg.OnClick += OnRadarBgClicked;
    }

    void Start(){
        // Seeds the radar with five enemy and three friendly targets, all hidden until the sweep
        // reveals them.
        int num = 5;
        while(num-- > 0){
            RadarTargetInit(RadarTarget.TYPE.ENEMY);
        }

        num = 3;
        while(num-- > 0){
            RadarTargetInit(RadarTarget.TYPE.FRIENDLY);
        }
    }

    void RadarTargetInit(RadarTarget.TYPE type = RadarTarget.TYPE.ENEMY){
        RadarTarget target = TargetAdd(type);
        // Alpha 0 keeps the blip invisible until Reveal is called from Update.
        target.alpha = 0f;
        target.extentsBound = mTargetExtentsBound;
        target.mOnClicked += OnTargetClicked;
    }

    /// <summary>
    /// Given specific transform, dispatch projectile to collide.
    /// </summary>
    /// <returns>Dispatcher.</returns>
    /// <param name="target">Target.</param>
    public RadarTargetDispatcher TargetDispatch(Vector3 target){
        int slotIdx;
        // SlotDeploy returns -1 when every slot is in use; the index is stored on the dispatcher
        // so DispatcherRemove can replenish that same slot.
        if((slotIdx = mSlot.SlotDeploy()) != -1){
            RadarTargetDispatcher dispatcher = mPoolDispatcher.DispatchTarget(target);
            dispatcher.slotIdx = slotIdx;	
            return dispatcher;
        }

        if(mOnSlotUnAvailable != null)mOnSlotUnAvailable();

        return null;
    }

    /// <summary>
    /// Given specific radar target to target, dispatch projectil to collide.
    /// </summary>
    /// <returns>Dispatcher.</returns>
    /// <param name="target">Target.</param>
    public RadarTargetDispatcher TargetDispatch(RadarTarget target, out float estimatedTime){
        int slotIdx;
        if((slotIdx = mSlot.SlotDeploy()) != -1){
            RadarTargetDispatcher dispatcher = mPoolDispatcher.DispatchTarget(target, out estimatedTime);
            dispatcher.slotIdx = slotIdx;	
            return dispatcher;
        }else{
            if(mOnSlotUnAvailable != null)mOnSlotUnAvailable();
            // An out parameter needs a value on every path, so a failed dispatch reports 0.
            estimatedTime = 0f;
            return null;
        }
    }

    public void DispatcherRemove(RadarTargetDispatcher dispatcher, float suspend){
        mPoolDispatcher.Release(dispatcher);
        mSlot.SlotReplenish(dispatcher.slotIdx, suspend);
    }

    public RadarTarget TargetAdd(RadarTarget.TYPE type = RadarTarget.TYPE.ENEMY){
        RadarTarget target = mPoolTargets.Add();
        target.type = type;
        // Each target gets a speed multiplier between 0.5 and 1.
        target.spdMult = Random.Range(0.5f, 1f);
        return target;
    }

    public void TargetRemove(RadarTarget target){
        mPoolTargets.Remove(target); 
    }
	
	void Update () {
        if(!mScanning){
            return; 
        }

        // Example: with mRange 60, at angle 30 the arc is 30 wide, and from 60 on it stays at 60.
        float curArcRange = (mCurAng <= mRange) ? mCurAng : mRange;
        mMat.SetFloat("_ArcRange", curArcRange); 
		mMat.SetFloat("_Ang", mCurAng);
        float ang = (mCurAng * Mathf.Deg2Rad);
        float cos = Mathf.Cos(ang);
        float sin = Mathf.Sin(ang);
        // Sin in x and cos in y make angle 0 point along +y, with growing angles turning toward
        // +x.
        mCurScannerDir = new Vector3(sin, cos, 0f); 

        List<RadarTarget> list = mPoolTargets.list;
		for(int ii = 0; ii < list.Count; ii++){
            if(IsWithinScanner(list[ii].transform)){
                list[ii].Reveal();
            }			
		}	
		
        mCurAng += Time.deltaTime * mAngVel;
        float maxAngDelta = 720f;
        // Subtracting 360 once the angle reaches 720 keeps it at 360 or above after the first
        // turn, so the clamp above never shrinks the arc again; sin and cos are unchanged by the
        // shift.
        if(mCurAng >= maxAngDelta){
            mCurAng -= 360f; 
        }
	}

    private bool IsWithinScanner(Transform t){
        Vector3 otherPos = t.position;  
        Vector3 pos = mTrans.position;
        // Depth is flattened so only the on-screen offset decides the direction.
        otherPos.z = pos.z; 
        Vector3 dir = otherPos - pos;    
        dir.Normalize();

        // For unit vectors, a dot product above 0.99 means an angle under about 8.1 degrees. A
        // target exactly at the centre normalizes to zero, gives a dot of 0, and is never
        // revealed.
        bool isInside = (Vector3.Dot(dir, mCurScannerDir) > 0.99f);

        if(isInside){
            return true;
        }
        return false; 
    }

    private void OnTargetClicked(RadarTarget target){ 
        if(!mScanning) return;
        if(mOnTargetClicked != null)mOnTargetClicked(target);
    }

    private void OnRadarBgClicked(){
        if(!mScanning) return;
        Vector3 target = mCamUI.ScreenToWorldPoint(Input.mousePosition);  
        target.z = mTrans.position.z; 
        // Squared distances avoid a square root. Example: with radius 1, a click at offset (0.8,
        // 0.8) gives 1.28, which is above 1, so it is rejected.
        float sqrMag = (target - mTrans.position).sqrMagnitude;
        float maxSqrDist = mRadius * mRadius;
        if(sqrMag > maxSqrDist){ //Do not callback if clicked out of radar range.
            print("<color='red'>BAILL</red>");
            return;
        }

        if(mOnRadarClicked != null)mOnRadarClicked(target);
        ParticleSystem p = mPoolParticle.Claim();
        Vector3 posP = target;
        // The particle gets a fixed z of -0.01 regardless of the radar's depth.
        posP.z = -0.01f;
        p.transform.position = posP;
    }

    void OnDrawGizmos(){
        Gizmos.color = Color.red;
        // Extents are half sizes, so the drawn box is twice the extents.
        Gizmos.DrawWireCube(transform.position, mTargetExtentsBound * 2f);
        Gizmos.DrawWireSphere(transform.position, mRadius);
    }
}
