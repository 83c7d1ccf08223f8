/*
 * Drives a flight mission in which units must reach a set of trigger areas. The areas are the
 * AreaCircle children of mAreaMain. Each unit gets a small following health bar and a destroy
 * hook. When an object that maps to an RTS object enters an area, the area is hidden, counted and
 * reported through mOnAreaPassed. GameEndEval checks the fail condition first. For example, with 3
 * units and 3 casualties the result is FAIL even if every area was passed.
 */
using UnityEngine;

public class RtsGameMission : RtsGameMissionBase {
	public event System.Action<int,AreaCircle> mOnAreaPassed;
	[SerializeField]
	private Transform mAreaMain;
	[SerializeField]
	private UnitAirPlaneLoiter[] mUnits;
	private AreaCircle[] mAreas;
	private UnitMgrBarHpSetup mBarHpSetup;
	private int mAreaPassed = 0;
	public int areaPassed { get { return mAreaPassed; } }
	private int mUnitCasualty = 0;
	protected override void OnInit() {
		base.OnInit();
		mBarHpSetup = FindObjectOfType<UnitMgrBarHpSetup>();
		mAreas = mAreaMain.GetComponentsInChildren<AreaCircle>();
	}
	protected override void Start() {
		base.Start();
		UnitMgrBarHpSetup.BarAttr barAttr = new UnitMgrBarHpSetup.BarAttr();
		barAttr.mType = UnitMgrBarHpSetup.BAR_TYPE.FOLLOW_SMALL;
		barAttr.mYOffset = 100;
		for (int i = 0; i < mUnits.Length; i++) {
			mBarHpSetup.BarHpCreate(barAttr, mUnits[i]);
			mUnits[i].mOnDestroyPost += OnUnitDestroyed;
		}
		for (int i = 0; i < mAreas.Length; i++) {
			mAreas[i].collisionEvent.mOnTriggerEnter += OnAreaEnter;
		}
	}
	public Vector3 AreaCirclePosGet(int idx) {
		return mAreas[idx].position;
	}
	private void OnUnitDestroyed() {
		mUnitCasualty++;
		GameEndEval();
	}
	private void OnAreaEnter(CollisionTriggerEvent colEv,Collider coll,object data) {
		print("AREA ENTER:" + coll.gameObject.name);
		// Only objects known to the unit manager count. Other colliders entering the trigger are
		// logged and ignored.
		AbstractRTSObject rts = mUnitMgrFacade.GameObjectToRTSObjectMap(coll.gameObject);
		AreaCircle area = data as AreaCircle;
		if (rts != null) {
			print("RTS  ENTER:" + rts.name + " AREA:" + area);
			area.gameObject.SetActive(false);
			mAreaPassed++;
			if (mOnAreaPassed != null) {
				mOnAreaPassed(mAreaPassed, area);
			}
			GameEndEval();
		}
	}
	private void GameEndEval() {
		if (mUnitCasualty >= mUnits.Length) {
			GameEndSet(GAME_END.FAIL);
		} else if (mAreaPassed >= mAreas.Length) {
			GameEndSet(GAME_END.SUCCESS);
		}
	}
}
