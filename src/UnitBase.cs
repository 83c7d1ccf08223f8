/*
 * Abstract base for selectable RTS units that moves them through five movement states: idle,
 * moving to a destination, seeking a target, holding on a target in range, and death. Commands
 * such as MoveTo, TargetSeek, Stop, SeekHold and StateDeathSet only assign mStateMove.nextState,
 * and Update ticks the state machine each frame. Each state callback runs the subclass's virtual
 * hook and then each UnitBaseExt on the GameObject; death entry is the exception and runs the
 * extensions first. Extensions are gathered in Awake or added later through ExtensionAdd, and they
 * also answer ProcessMsg. Group membership lives in collections shared with other units.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
/// Base concrete class for all "pickable" units. Which means user is able to command, build, focus attention etc
///</summary>
[RequireComponent(typeof(AgentSteer))]
[RequireComponent(typeof(NotifyMove))]
[RequireComponent(typeof(TargetRangeChk))]
public abstract class UnitBase : AbstractRTSObject, IMovable, IHasAgentSteer
{
    /// <summary>
    /// MAX sizes the state machine and is never pushed as a state itself.
    /// </summary>
    public enum STATE_MOVE
    {
        IDLE = 0
        ,DEST_MOVE
        ,TARGET_SEEK
        ,TARGET_SEEK_HOLD
        ,DEATH
        ,MAX
    }
    /// <summary>
    /// Renderers recoloured by OnFactionPlayerSet with the blue or red material; null entries are
    /// skipped.
    /// </summary>
    [SerializeField] private Renderer[] mRenderers;
    [SerializeField] private Material mMatFactionBlu;
    [SerializeField] private Material mMatFactionRed;
    [SerializeField] private GameObject mSelector;

    /// <summary>
    /// Important - designers must update a database to hook up a correct unit type.
    /// </summary>
    [SerializeField] private UNITS mUnitType = UNITS.NONE;
    [SerializeField] protected float mSteerForceMax = 50;

    public event System.Action mOnSelectedIndividual;
    public event System.Action mOnSelected;
    public event System.Action mOnDeselected;
    public event System.Action<AbstractRTSObject> mOnTargetSeek;
    /// <summary>
    /// Subscriptions are forwarded to the NotifyMove component cached in Awake, so adding a handler
    /// before Awake runs would dereference a null field.
    /// </summary>
    public event System.Action<IMovable> OnMoved 
    {
        add
        {
            mNotifyMove.OnMoved += value;
        }
        remove
        {
            mNotifyMove.OnMoved -= value;
        }
    }

    /// <summary>
    /// mUnitGroup and mUnitOthers are collections shared with other units. GroupAssign replaces
    /// them, and the add and remove update methods edit them in place.
    /// </summary>
    protected ICollection<UnitBase> mUnitGroup;
    protected ICollection<UnitBase> mUnitOthers;
    protected ICollection<UnitBase> mUnitAll;


    protected AgentSteer mAgentSteer;
    protected TargetRangeChk mTargetRangeChk;
    private NotifyMove mNotifyMove;
    /// <summary>
    /// Capacity is (int)STATE_MOVE.MAX, which is 5, matching the five states pushed in Awake.
    /// </summary>
    private StateMachineDelegate<STATE_MOVE> mStateMove = new StateMachineDelegate<STATE_MOVE>((int)STATE_MOVE.MAX);
    private LineRangeDisplayFollow mLineRange;
    /// <summary>
    /// Extensions notified by commands and state callbacks, in array order.
    /// </summary>
    private UnitBaseExt[] mExts;
    [SerializeField] private SFX mSfxDeath = SFX.NONE;
    protected UnitBase(){}

    #region interface's getters
    public AgentSteer agentSteer
    {
        get { return mAgentSteer;}
    }
    public ICollection<UnitBase> unitsAll
    {
        set { mUnitAll = value; }
    }
    public ICollection<UnitBase> unitGroup
    {
        get { return mUnitGroup; }
    }
    /// <summary>
    /// Hides Component.transform and returns the cached mTransform instead.
    /// </summary>
    public new Transform transform
    {
        get { return mTransform; }
    }
    public LayerMask layerTarget
    {
        set { mTargetRangeChk.layerTarget = value; }
    }
    public UNITS unitType
    {
        get { return mUnitType; }
    }
    public float steerForceMax
    {
        get{ return mSteerForceMax; }
    }
    public TargetRangeChk rangeChk
    {
        get{ return mTargetRangeChk; }
    }
    public STATE_MOVE stateMoveCur
    {
        get{ return mStateMove.curState; }
    }
    public virtual Vector3 groundPos 
    {
        get{ return position; }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        // These caches must be filled before the extensions are initialised below, because Init
        // receives this unit and can reach them through its getters.
        mAgentSteer = GetComponent<AgentSteer>();
        mTargetRangeChk = GetComponent<TargetRangeChk>();
        mNotifyMove = GetComponent<NotifyMove>();
        mLineRange = GetComponentInChildren<LineRangeDisplayFollow>();
        if(mLineRange != null)
        {
            // The range line stays hidden until OnSelectedIndividual shows it.
            mLineRange.enabled = false;
        }
        // Gives the range checker the same target test that TargetSeek uses, which turns down
        // targets whose damage rating is NO.
        mTargetRangeChk.OnTargetEval = OnTargetRangeChkEval;

        mStateMove.StatePush(STATE_MOVE.IDLE, StateIdleEnter, StateIdleUpdate, StateIdleExit);
        mStateMove.StatePush(STATE_MOVE.DEST_MOVE, StateDestMoveEnter, StateDestMoveUpdate, StateDestMoveExit);
        mStateMove.StatePush(STATE_MOVE.TARGET_SEEK, StateTargetSeekEnter, StateTargetSeekUpdate, StateTargetSeekExit);
        mStateMove.StatePush(STATE_MOVE.TARGET_SEEK_HOLD, StateTargetSeekHoldEnter, StateTargetSeekHoldUpdate, StateTargetSeekHoldExit);
        mStateMove.StatePush(STATE_MOVE.DEATH, StateDeathEnter, StateDeathUpdate, StateDeathExit);
        mStateMove.nextState = STATE_MOVE.IDLE;
        mExts = GetComponents<UnitBaseExt>();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].Init(this);
            }
        }
    }

    /// <summary>
    /// Behaviours override point, tweak behaviour during run-time
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T ExtensionAdd<T>() where T : UnitBaseExt
    {
        // Init runs before the new extension is appended; then the array grows by one. With two
        // extensions, the new one lands at index 2.
        T reVal = gameObject.AddComponent<T>();
        int newArrSz = mExts.Length + 1;

        reVal.Init(this);
        System.Array.Resize(ref mExts, newArrSz);
        mExts[newArrSz - 1] = reVal;

        return reVal;
    }

    protected virtual void Update()
    {
        mStateMove.Update();
    }

    /// <summary>
    /// Adding back to the group
    /// </summary>
    /// <param name="newlyAddedUnit"></param>
    public void UnitGroupAddUpdate(UnitBase newlyAddedUnit)
    {
        // Only mUnitOthers gains the unit, and only if it is absent, so repeated calls add no
        // duplicates. Nothing happens before a group is assigned.
        if(mUnitOthers != null)
        {
            if(!mUnitOthers.Contains(newlyAddedUnit))
            {
                mUnitOthers.Add(newlyAddedUnit);
            }
        }        
    }

    /// <summary>
    /// Removing form the group
    /// </summary>
    /// <param name="unitToRemove"></param>
    public void UnitGroupRemoveUpdate(UnitBase unitToRemove)
    {
        // Removes the unit from both collections; a unit that is not present leaves them
        // unchanged.
        if(mUnitGroup != null)
        {
            mUnitGroup.Remove(unitToRemove);
        }
        if(mUnitOthers != null)
        {
            mUnitOthers.Remove(unitToRemove);
        }
    }

    public void TargetSeek(AbstractRTSObject target)
    {
        if(isHpDepleted)
        {
            return;
        }
        // A null target clears the lock and returns the unit to IDLE; the seek notifications below
        // still run with null.
        if(target == null) 
        {
            mTargetRangeChk.targetLock = null; 
            mStateMove.nextState = STATE_MOVE.IDLE;
        } 
        else
        {
            // A target this unit cannot damage is walked to instead, and the early return skips
            // the seek notifications.
            if(!OnTargetRangeChkEval(target.gameObject))
            {
                MoveTo(target.position);
                return;
            }

            // The lock stores the target's transform, not the object itself.
            mTargetRangeChk.targetLock = target.transform;
            mStateMove.nextState = STATE_MOVE.TARGET_SEEK;
        }
        OnTargetSeek(target);
        if(mOnTargetSeek != null)
        {
            mOnTargetSeek(target);
        }
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnTargetSeek(target);
            }
        }
    }

    public void MoveTo(Vector3 targetDest)
    {
        if(isHpDepleted)
        {
            return;
        }
        mStateMove.nextState = STATE_MOVE.DEST_MOVE;
        OnMoveTo(targetDest);        
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnMoveTo(targetDest);
            }
        }
    }

    public void MoveTo(Vector3[] pathDest)
    {
        if(isHpDepleted)
        {
            return;
        }
        // Unlike the single-point overload, the OnMoveTo hook is not called; only the extensions
        // receive the path.
        mStateMove.nextState = STATE_MOVE.DEST_MOVE;
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnMoveTo(pathDest);
            }
        }
    }

    public override void RotationUpdate(float rotUpd)
    {
        // rotUpd is in degrees, around the unit's own up axis.
        mTransform.Rotate(Vector3.up, rotUpd, Space.Self);
    }

    /// <summary>
    /// Update unit's group
    /// </summary>
    /// <param name="newGroup"></param>
    public void GroupAssign(ICollection<UnitBase> newGroup, ICollection<UnitBase> newOthers)
    {
        // The unit leaves its old group and is added to its old others collection, and only then
        // takes the new pair. Passing null for either one leaves that side unassigned.
        if(mUnitGroup != null)
        {
            mUnitGroup.Remove(this);
        }
        if(mUnitOthers != null)
        {
            mUnitOthers.Add(this);
        }
        mUnitOthers = newOthers;
        mUnitGroup = newGroup;
    }

    /// <summary>
    /// To stop movement
    /// </summary>
    public void Stop()
    {
        // Steering stops even for a dead unit, but the state is set to IDLE only while the unit is
        // alive, so a DEATH request is not replaced.
        mAgentSteer.stop = true;
        if(!isHpDepleted)
        {
            mStateMove.nextState = STATE_MOVE.IDLE;
        }
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnStop();
            }
        }
    }

    #region Callbacks
    public override void OnFactionPlayerSet(FACTION playerFaction)
    {
        // Units of the player's own faction get the blue material and every other faction the red
        // one. Assigning sharedMaterial avoids creating a material copy per renderer.
        Material mat = (playerFaction == mFaction) ? mMatFactionBlu : mMatFactionRed;
        for(int ii = 0; ii < mRenderers.Length; ++ii)
        {
            if(mRenderers[ii] != null)
            {
                mRenderers[ii].sharedMaterial = mat;
            }
        }
    }

    public override void OnSelectedIndividual()
    {
        if(mLineRange != null)
        {
            mLineRange.enabled = true;
            mLineRange.Draw(mTransform.position, mTargetRangeChk.range);

        }
        if(mOnSelectedIndividual != null) 
        {
            mOnSelectedIndividual();
        }
        // Individual selection also runs the regular selection path, so both mOnSelectedIndividual
        // and mOnSelected fire.
        OnSelected();
    }

    public override void OnSelected()
    {
        mSelector.SetActive(true);
        if(mOnSelected != null) 
        {
            mOnSelected();
        }
    }

    public override void OnDeSelected()
    {
        if(mLineRange != null)
        {
            mLineRange.enabled = false;
        }
        mSelector.SetActive(false);
        if(mOnDeselected != null) 
        {
            mOnDeselected();
        }
    }

    #endregion

    #region IMovable impl


    /// <summary>
    /// velocity and speedCur are read-only in effect because their setters discard the value.
    /// Velocity is the forward direction scaled by the steering speed.
    /// </summary>
    public Vector3 velocity{ 
        get { return mTransform.forward * speedCur; }
        set { }
    }
    public float speedCur{
        get { return mAgentSteer.speedCur; }
        set { }
    }
    public float speedMax{
        get { return mAgentSteer.speedMax; }
        set { mAgentSteer.speedMax = value; }
    }
    public override Vector3 position
    {
        get {return base.position;}
        set
        {
            base.position = value;
            // Listeners on mOnPosSet get the new position after the base setter has stored it.
            if(mOnPosSet != null)
            {
                mOnPosSet(value);
            }
        }
    }
    #endregion

    /// <summary>
    /// Override callback, RTSObjDestroy called by default
    /// </summary>
    protected sealed override void OnHitPtsDepleted()
    {
        // Sealed so that every subclass dies through the DEATH state; custom death behaviour
        // belongs in OnDeathEnter.
        StateDeathSet();
    }
    protected virtual void OnTargetSeek(AbstractRTSObject target){}

    /// <summary>
    /// to be override if ness
    /// </summary>
    /// <param name="targetDest"></param>
    protected virtual void OnMoveTo(Vector3 targetDest){}

    public void StateDeathSet()
    {
        mStateMove.nextState = STATE_MOVE.DEATH;
        // The death sound plays when the state is requested, and only when one is configured.
        if(mSfxDeath != SFX.NONE)
        {
            AudioMgrDORVAVIA.Instance.Play(mSfxDeath);
        }
    }

    /// <summary>
    /// override ness
    /// </summary>
    /// <param name="enabled"></param>
    public override void BehaviourEnabled(bool enabled)
    {
        mAgentSteer.enabled = enabled;
        // Turning this off stops both steering and range checks but leaves the state machine
        // ticking in Update.
        mTargetRangeChk.enabled = enabled;
    }

    /// <summary>
    /// Only called once at runtime, for subclass not to override
    /// </summary>
    /// <param name="attr"></param>
    public void UnitAttrInit(CfgUnitInfo.Attr attr)
    {
        // Hit points start full, with current and maximum both taken from the config entry. The
        // abstract hook then lets the subclass read the rest of attr.
        mHitPts = attr.mHP;
        mHitPtsMax = attr.mHP;
        mAgentSteer.speedMax = attr.mSpd;
        mTargetRangeChk.range = attr.mRange;
        OnUnitAttrInit(attr);
    }

    /// <summary>
    /// Override point, must implement
    /// </summary>
    /// <param name="attr"></param>
    protected abstract void OnUnitAttrInit(CfgUnitInfo.Attr attr);

    /// <summary>
    /// Also reached from OnTargetSeekUpdate once the target is in range.
    /// </summary>
    public void SeekHold()
    {
        mStateMove.nextState = STATE_MOVE.TARGET_SEEK_HOLD;
    }
    
    /// <summary>
    /// to be override if ness
    /// </summary>
    /// <param name="unitCat"></param>
    /// <returns></returns>
    protected virtual DMG_RATING DamageRatingGet(UNIT_CATEGORY unitCat)
    {
        // Looks up this unit type's config and asks it for the rating against the given category.
        return CfgMgrFacade.Instance.UnitInfoGet(mUnitType).DamageRatingGet(unitCat);
    }

    /// <summary>
    /// override ness, tweak discovery condition
    /// </summary>
    /// <param name="curTarget"></param>
    /// <returns></returns>
    protected virtual bool OnTargetRangeChkEval(GameObject curTarget)
    {
        // The target's tag selects its category. Only DMG_RATING.NO rejects it; every other rating
        // accepts.
        UNIT_CATEGORY targetCategory = GlobalDataGame.UnitCategoryGet(curTarget.tag);
        DMG_RATING myRating = DamageRatingGet(targetCategory);
        if(myRating == DMG_RATING.NO) 
        {
            return false;
        }
        return true;
    }

    public override object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param)
    {
        // Extensions are asked in array order, and the first non-null reply is returned; null
        // means no extension handled msg.
        object reVal = null;
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                reVal = mExts[ii].OnProcessMsg(msg, param);
                if(reVal != null)
                {
                    return reVal;
                }
            }
        }
        return reVal;
    }

    #region STATE callback impl
    /// <summary>
    /// Each wrapper keeps one order, subclass hook and then extensions, so an extension sees
    /// whatever the subclass already changed.
    /// </summary>
    private void StateIdleEnter()
    {
        OnIdleEnter();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnIdleEnter();
            }
        }
    }

    private void StateIdleUpdate()
    {
        OnIdleUpdate();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnIdleUpdate();
            }
        }
    }

    private void StateIdleExit()
    {
        OnIdleExit();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnIdleExit();
            }
        }
    }

    private void StateDestMoveEnter()
    {
        OnDestMoveEnter();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnDestMoveEnter();
            }
        }
    }

    private void StateDestMoveUpdate()
    {
        OnDestMoveUpdate();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnDestMoveUpdate();
            }
        }
    }

    private void StateDestMoveExit()
    {
        OnDestMoveExit();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnDestMoveExit();
            }
        }
    }

    private void StateTargetSeekEnter()
    {
        OnTargetSeekEnter();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnTargetSeekEnter();
            }
        }
    }

    private void StateTargetSeekUpdate()
    {
        OnTargetSeekUpdate();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnTargetSeekUpdate();
            }
        }
    }

    private void StateTargetSeekExit()
    {
        OnTargetSeekExit();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnTargetSeekExit();
            }
        }
    }

    private void StateTargetSeekHoldEnter()
    {
        OnTargetSeekHoldEnter();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnTargetSeekHoldEnter();
            }
        }
    }

    private void StateTargetSeekHoldUpdate()
    {
        OnTargetSeekHoldUpdate();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnTargetSeekHoldUpdate();
            }
        }
    }

    private void StateTargetSeekHoldExit()
    {
        OnTargetSeekHoldExit();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnTargetSeekHoldExit();
            }
        }
    }

    private void StateDeathEnter()
    {
        // Extensions run before the hook here, so they still see the unit before the default
        // OnDeathEnter calls RTSObjDestroy.
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnDeathEnter();
            }
        }
        OnDeathEnter();
    }

    private void StateDeathUpdate()
    {
        OnDeathUpdate();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnDeathUpdate();
            }
        }
    }

    private void StateDeathExit()
    {
        OnDeathExit();
        if(mExts != null)
        {
            for(int ii = 0; ii < mExts.Length; ++ii)
            {
                mExts[ii].OnDeathExit();
            }
        }
    }

    protected virtual void OnIdleEnter(){}
    protected virtual void OnIdleUpdate(){}
    protected virtual void OnIdleExit(){}
    protected virtual void OnDestMoveEnter(){}
    protected virtual void OnDestMoveUpdate(){}
    protected virtual void OnDestMoveExit(){}
    protected virtual void OnTargetSeekEnter(){}
    /// <summary>
    /// By default, seeking switches to TARGET_SEEK_HOLD as soon as the locked target is in range.
    /// </summary>
    protected virtual void OnTargetSeekUpdate()
    {
        if(mTargetRangeChk.targetCurInRange)
        {
            SeekHold();
        }
    }
    protected virtual void OnTargetSeekExit(){}
    protected virtual void OnTargetSeekHoldEnter(){}
    /// <summary>
    /// This mirrors seeking: dropping out of range sends the unit back to TARGET_SEEK, so the two
    /// states alternate with the range check.
    /// </summary>
    protected virtual void OnTargetSeekHoldUpdate()
    {
        if(!mTargetRangeChk.targetCurInRange)
        {
            mStateMove.nextState = STATE_MOVE.TARGET_SEEK;
        }
    }
    protected virtual void OnTargetSeekHoldExit(){}
    protected virtual void OnDeathEnter()
    {
        RTSObjDestroy();
    }
    protected virtual void OnDeathUpdate(){}
    protected virtual void OnDeathExit(){}
    #endregion
}
