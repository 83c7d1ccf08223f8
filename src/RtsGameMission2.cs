/*
 * Runs a cargo-drop mission: units carrying picked-up crates must bring them into trigger areas,
 * where the crate is dropped and counted. OnInit finds the HP bar manager and the areas before
 * Start counts the crates, gives each unit an HP bar and wires unit, area and pickup events.
 * Picking up or dropping a crate toggles the carrier's indicator. Every drop or unit loss reruns
 * GameEndEval, which ends the game as failed once all units are lost or as a success once drops
 * reach the crate count.
 */
using UnityEngine;
using System;

public class RtsGameMission2 : RtsGameMissionBase
{
    [SerializeField]
    Transform mAreaMain;
    [SerializeField]
    Transform mCratesMain;

    enum UNITS
    {
        CHINOOK,
        HERCULES,
        PUMA,
        MAX
    }

    [Serializable]
    public struct Unit
    {
        public UnitExtPickup mExtPickup;
        public GameObject mIndicator;
    }

    /// <summary>
    /// One entry per unit, pairing its pickup extension with the indicator object shown while it
    /// carries a crate; IndicatorSetActive finds entries by comparing the extension reference.
    /// </summary>
    [EnumArrayMapAttribute(typeof(UNITS))]
    [SerializeField]
    Unit[] mUnits;

    UnitMgrBarHpSetup mBarHpSetup;
    AreaCircle[] mAreas;

    int mItmsTotal = 0;
    int mItmsDropped = 0;
    int mUnitCasualty = 0;


    public event Action<int ,RtsObjectItm> mOnItmDropped;

    #region SET/GET
    public int itmsDropped 
    {
        get { return mItmsDropped; }
    }
    #endregion
    #region MONOBEHAVIOUR
    protected override void OnInit()
    {
        base.OnInit();

        mBarHpSetup = FindObjectOfType<UnitMgrBarHpSetup>();
        mAreas = mAreaMain.GetComponentsInChildren<AreaCircle>();
    }
    protected override void Start()
    {
        base.Start();

        // Count Items
        //
        mItmsTotal = mCratesMain.GetComponentsInChildren<RtsObjectItm>().Length;

        // Setup Hp Bar
        //
        UnitMgrBarHpSetup.BarAttr barAttr = new UnitMgrBarHpSetup.BarAttr();
        barAttr.mType = UnitMgrBarHpSetup.BAR_TYPE.FOLLOW_MEDIUM;
        barAttr.mYOffset = 100;


        // The same barAttr instance is passed for every unit, so all bars share the medium follow
        // style and the offset of 100.
        for (int i = 0; i < mUnits.Length; i++)
        {
            mBarHpSetup.BarHpCreate(barAttr, mUnits[i].mExtPickup.unitBase);
            mUnits[i].mExtPickup.unitBase.mOnDestroyPre += OnUnitDestroyed;
        }

        // Subscribe Events
        //
        for (int i = 0; i < mAreas.Length; i++)
        {
            mAreas[i].collisionEvent.mOnTriggerEnter += OnAreaEnter;
        }

        for (int i = 0; i < mUnits.Length; i++)
        {
            mUnits[i].mExtPickup.mOnPicked += OnItmPicked;
            mUnits[i].mExtPickup.mOnDropped += OnItmDropped;
        }
    }


    #endregion
    #region RTG EVENTS
    protected override void OnZoomStart(out int zoomStart, out int zoomEnd)
    {
        zoomStart = 10;
        zoomEnd = 20;
    }
    #endregion
    void OnUnitDestroyed(AbstractRTSObject unit)
    {
        IndicatorSetActive(unit.GetComponent<UnitExtPickup>(), false);
        mUnitCasualty ++;
        GameEndEval();
    }
    void OnAreaEnter(CollisionTriggerEvent colEv, Collider coll, object data)
    {
        print("AREA ENTER:" + coll.gameObject.name);

        // Only colliders that map to an RTS object with a UnitExtPickup cause a drop; anything
        // else entering the area is ignored after the log line.
        AbstractRTSObject rtsObj = mUnitMgrFacade.GameObjectToRTSObjectMap(coll.gameObject);

        if (rtsObj != null) {
            UnitExtPickup extPickup = rtsObj.GetComponent<UnitExtPickup>();

            if (extPickup != null) {

                print("RTS  ENTER:" + rtsObj.name);
                extPickup.ItmDrop();
            }
        }
    }
    void OnItmPicked(UnitExtPickup unit, RtsObjectItm rtsItm)
    {
        IndicatorSetActive(unit, true);
    }
    void OnItmDropped(UnitExtPickup unit, RtsObjectItm rtsItm)
    {
        // The dropped crate's collider is switched off so it no longer produces collision or
        // trigger events.
        rtsItm.collider.enabled = false;
        mItmsDropped ++;

        IndicatorSetActive(unit, false);

        if (mOnItmDropped != null) {
            mOnItmDropped(mItmsDropped, rtsItm);
        }

        print("DROPPED:" + mItmsDropped + " TOTAL:" + mItmsTotal);

        GameEndEval();
    }
    public void IndicatorSetActive(UnitExtPickup extPickup, bool active)
    {
        // Linear search by reference; only the first matching entry changes, and an extension not
        // in mUnits changes nothing.
        for (int i = 0; i < mUnits.Length; i++)
        {
            if (mUnits[i].mExtPickup == extPickup) {
                mUnits[i].mIndicator.SetActive(active);
                break;
            }
        }
    }
    void GameEndEval()
    {
        // Loss is checked first, so with three units all destroyed the result is FAIL even if
        // drops already equal the total. With five crates, the fifth drop gives SUCCESS. With no
        // crates, the first evaluation after any event succeeds unless all units are gone.
        if (mUnitCasualty >= mUnits.Length) 
        {
            GameEndSet(GAME_END.FAIL);
        } 
        else if (mItmsDropped >= mItmsTotal) 
        {
            GameEndSet(GAME_END.SUCCESS);
        }
    }
}
