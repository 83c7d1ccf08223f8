/*
 * Turns radar clicks into dispatches. A click on an empty point dispatches toward that position. A
 * click on an undispatched enemy dispatches toward it, marks it as dispatched, shows the attack
 * preview and plays the lock sound; a click on a friendly flags it as wrong and raises the
 * friendly event. When a dispatcher leaves the radar, its slot comes back after 6 seconds for a
 * position dispatch or 3 seconds for a target dispatch, and a target dispatch also queues one
 * enemy respawn, which Update adds every two seconds.
 */
using UnityEngine;

public class HUDRadarBehaviour : MonoBehaviour {
    private const float SUSPEND_DUR_TARGET = 3f;
    private const float SUSPEND_DUR_POS = 6f;
    
    public event System.Action<ITargetDispatchable> mOnTargetDispatched;
    public event System.Action<ITargetDispatchable> mOnTargetDispatchedFriend;

    public event System.Action OnSlotUnAvailable{
        // Removing before adding keeps a handler from being subscribed twice.
        add { mRadar.mOnSlotUnAvailable -=value; mRadar.mOnSlotUnAvailable +=value; }
        remove { mRadar.mOnSlotUnAvailable -=value; }
    }

    public bool scanning { set { mRadar.scanning = value; } }
    
    [SerializeField] HUDAtkPreview mAtkPreview;
    [SerializeField] HUDRadar mRadar;

    private float mElapsedTime;
    private int mRespawnCount;
    
    void Awake(){
        mRadar.mOnTargetClicked += OnTargetClicked;
        mRadar.mOnRadarClicked += OnRadarClicked;
    }
    
    /// <summary>
    /// The click position reaches TargetDispatch with z set to 0 through the Vector2-to-Vector3
    /// conversion.
    /// </summary>
    private void OnRadarClicked(Vector2 target){ 
        RadarTargetDispatcher dispatcher = mRadar.TargetDispatch(target);
        TargetDispatcherInit(dispatcher);
        if(dispatcher != null)dispatcher.mOutOfRadar += OnDispatcherDonePosition;
    }
    
    private void OnTargetClicked(RadarTarget target){
        // The flag blocks a second dispatch at the same target; PoolRadarTarget.Add clears it when
        // a target is claimed again.
        if(target.dispatched)return;
        if(target.type == RadarTarget.TYPE.ENEMY){
            float estmatedTime;
            RadarTargetDispatcher dispatcher = mRadar.TargetDispatch(target, out estmatedTime);
            TargetDispatcherInit(dispatcher);
            if(dispatcher != null){
                dispatcher.mOnReachedTarget += OnTargetDispatched;
                dispatcher.mOutOfRadar += OnDispatcherDoneTarget;
                target.dispatched = true;
                mAtkPreview.Show(estmatedTime);
                AudioMgrDORVAVIA.Instance.Play(SFX.TARGET_LOCKED);
            }
        }else{
            target.showWrong = true;
            if(mOnTargetDispatchedFriend != null)mOnTargetDispatchedFriend(target);
            AudioMgrDORVAVIA.Instance.Play(SFX.TARGET_ERROR);
        }
    }
    
    /// <summary>
    /// Dispatchers come from a pool and are reused, so handlers from an earlier use are removed
    /// first; otherwise one arrival would call its handlers several times.
    /// </summary>
    private void TargetDispatcherInit(RadarTargetDispatcher dispatcher){
        if(dispatcher == null)return;
        dispatcher.mOnReachedTarget -= OnTargetDispatched;
        dispatcher.mOutOfRadar -= OnDispatcherDoneTarget;
        dispatcher.mOutOfRadar -= OnDispatcherDonePosition;
    }

    private void OnDispatcherDonePosition(RadarTargetDispatcher dispatcher){
        mRadar.DispatcherRemove(dispatcher, SUSPEND_DUR_POS);
    }
    
    private void OnDispatcherDoneTarget(RadarTargetDispatcher dispatcher){
        mRadar.DispatcherRemove(dispatcher, SUSPEND_DUR_TARGET);
        TargetRespawn();
    }
    
    private void OnTargetDispatched(ITargetDispatchable target){
        RadarTarget rTarget = target as RadarTarget;
        // Only RadarTarget instances are taken out of the radar's target pool; the event is raised
        // for any target.
        if(rTarget != null)mRadar.TargetRemove( rTarget );
        if(mOnTargetDispatched != null)mOnTargetDispatched(target);
    }

    private void TargetRespawn(){
        mRespawnCount += 1;
        // Each new queued respawn restarts the wait. Example: two targets finishing 1 second apart
        // give the first new enemy 2 seconds after the second one finished.
        mElapsedTime = 0f;
    }

    void Update(){
        if(mRespawnCount > 0){
            // One enemy is added per 2 seconds until the queued count reaches 0.
            if(mElapsedTime >= 2f){
                mRadar.TargetAdd(RadarTarget.TYPE.ENEMY);
                mRespawnCount -= 1;
                print("RESPAWNN:" + mRespawnCount);
                mElapsedTime = 0f;
            }else{
                mElapsedTime += Time.deltaTime;
            }
        }
    }
}
