using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The scene's manager of every RTS object: it creates units, structures and decorations through
/// the factories, keeps them in creation order, raises their created/destroyed events at once and
/// maps GameObjects and screen points back to them. Units and structures placed in the scene are
/// gathered in Awake and announced in Start, like DecoMgrCollection does with its decorations.
/// </summary>
public class UnitMgrFacade : MonoBehaviour, IEntity<RTS_ENTITY_MSG> {

	public event Action<UnitBase>       OnUnitCreated;
	public event Action<UnitBase>       OnUnitDestroyed;
	public event Action<UnitStructure>  OnStructureCreated;
	public event Action<UnitStructure>  OnStructureDestroyed;
	public event Action<UnitStructure>  OnStructureHpDepleted;
	public event Action<RtsObjectDeco>  OnDecoCreated;
	public event Action<RtsObjectDeco>  OnDecoDestroyed;

	[SerializeField] private FACTION    mPlayerFaction = FACTION.DEFENSE;

	[Header("Layers")]
	[SerializeField] private LayerMask  mLayerAtk;
	[SerializeField] private LayerMask  mLayerDef;
	[SerializeField] private LayerMask  mLayerBuilding;
	[SerializeField] private LayerMask  mLayerDeco;
	[SerializeField] private LayerMask  mLayerTerrain;

	private RtsUnitFactory              mUnitFactory;
	private RtsStructureFactory         mStructureFactory;
	private DecoMgrCollection           mDecoMgr;
	private ItmMgrCollection            mItmMgr;

	// Lists exist before any Awake, since contexts may read them from their own Awake.
	private List<UnitBase>              mUnits      = new List<UnitBase>();
	private List<UnitStructure>         mStructures = new List<UnitStructure>();
	private UnitBase[]                  mScenePlacedUnits = new UnitBase[0];
	private UnitStructure[]             mScenePlacedStructures = new UnitStructure[0];
	private Dictionary<GameObject, AbstractRTSObject> mMapGameObjToRTSObj = new Dictionary<GameObject, AbstractRTSObject>();

	//---------------------------------------------------------------------
	//	PROPERTIES
	//---------------------------------------------------------------------
	public List<UnitBase> unitsAll{
		get{return mUnits;}
	}

	/// <summary>
	/// Creation order, kept when others are removed; the defence layout is saved and checked in
	/// this order.
	/// </summary>
	public List<UnitStructure> structuresAll{
		get{return mStructures;}
	}

	public IEnumerable<RtsObjectDeco> decosAll{
		get{
			if(mDecoMgr == null || mDecoMgr.decosAll == null){
				return Enumerable.Empty<RtsObjectDeco>();
			}
			return mDecoMgr.decosAll;
		}
	}

	public LayerMask layerAtk{get{return mLayerAtk;}}
	public LayerMask layerDef{get{return mLayerDef;}}
	public LayerMask layerBuilding{get{return mLayerBuilding;}}
	public LayerMask layerDeco{get{return mLayerDeco;}}

	public bool isPlayerOffense{
		get{return mPlayerFaction == FACTION.OFFENSE;}
	}

	/// <summary>
	/// Every unit, structure and decoration is told the new player faction (units recolour).
	/// </summary>
	public FACTION playerFaction{
		set{
			mPlayerFaction = value;
			for(int i = 0; i < mUnits.Count; ++i){
				mUnits[i].OnFactionPlayerSet(value);
			}
			for(int i = 0; i < mStructures.Count; ++i){
				mStructures[i].OnFactionPlayerSet(value);
			}
			foreach(var deco in decosAll){
				deco.OnFactionPlayerSet(value);
			}
		}
	}

	//---------------------------------------------------------------------
	//	MONOBEHAVIOUR
	//---------------------------------------------------------------------
	void Awake(){
		mUnitFactory        = FindObjectOfType<RtsUnitFactory>();
		mStructureFactory   = FindObjectOfType<RtsStructureFactory>();
		mDecoMgr            = FindObjectOfType<DecoMgrCollection>();
		mItmMgr             = FindObjectOfType<ItmMgrCollection>();

		if(mDecoMgr != null){
			mDecoMgr.mOnDecoCreate  += DecoCreated;
			mDecoMgr.mOnDecoDestroy += DecoDestroyed;
		}

		// Registered now so the map answers from the first frame; announced in Start. Those created
		// meanwhile are announced as they are created.
		mScenePlacedUnits = FindObjectsOfType<UnitBase>();
		mScenePlacedStructures = FindObjectsOfType<UnitStructure>();
		foreach(var unit in mScenePlacedUnits){
			UnitRegister(unit);
		}
		foreach(var structure in mScenePlacedStructures){
			StructureRegister(structure);
		}
	}

	void Start(){
		foreach(var unit in mScenePlacedUnits){
			if(unit != null){
				UnitAnnounce(unit);
			}
		}
		foreach(var structure in mScenePlacedStructures){
			if(structure != null){
				StructureAnnounce(structure);
			}
		}
	}

	//---------------------------------------------------------------------
	//	CREATE
	//---------------------------------------------------------------------
	/// <summary>
	/// OnUnitCreated is raised before this returns, with the faction already set. Null when the
	/// type has no prefab.
	/// </summary>
	public UnitBase UnitCreate(UNITS type, CfgUnitInfo.Attr attr, FACTION faction, Vector3 pos){
		UnitBase unit = mUnitFactory.Create(type, attr, faction, pos);
		if(unit == null){return null;}

		// Each side aims at the other: attackers at defenders and buildings, defenders at attackers.
		unit.layerTarget = (faction == FACTION.OFFENSE) ? (mLayerDef | mLayerBuilding) : mLayerAtk;
		unit.OnFactionPlayerSet(mPlayerFaction);

		UnitRegister(unit);
		UnitAnnounce(unit);
		return unit;
	}

	/// <summary>
	/// Structures always belong to the defence. OnStructureCreated is raised before this returns.
	/// </summary>
	public UnitStructure StructureCreate(STRUCTURES type, CfgUnitInfo.Attr attr, Vector3 pos, Vector3 rot){
		UnitStructure structure = mStructureFactory.StructureCreate(type, attr, FACTION.DEFENSE, pos, rot, mPlayerFaction);
		if(structure == null){return null;}

		StructureRegister(structure);
		StructureAnnounce(structure);
		return structure;
	}

	/// <summary>
	/// OnDecoCreated is raised (through DecoMgrCollection) before this returns.
	/// </summary>
	public RtsObjectDeco DecoCreate(DECORATIONS type, Vector3 pos, Vector3 rot){
		RtsObjectDeco deco = mDecoMgr.DecoCreate(type, pos, rot);
		deco.ProcessMsg(RTS_ENTITY_MSG.UNIT_FACADE_SET, this);
		return deco;
	}

	/// <summary>
	/// Destroys every unit, structure and decoration; their destroyed events are raised one by one.
	/// </summary>
	public void UnitsClearAll(){
		foreach(var unit in mUnits.ToArray()){
			if(unit != null){
				unit.RTSObjDestroy();
			}
		}
		foreach(var structure in mStructures.ToArray()){
			if(structure != null){
				structure.RTSObjDestroy();
			}
		}
		if(mDecoMgr != null){
			mDecoMgr.DecoClearAll();
		}
	}

	//---------------------------------------------------------------------
	//	QUERY
	//---------------------------------------------------------------------
	/// <summary>
	/// The RTS object hit by a ray through the screen point on the given layers, or null.
	/// </summary>
	public AbstractRTSObject RTSObjectGet(Vector2 scrnPos, LayerMask layer){
		Ray ray = Camera.main.ScreenPointToRay(scrnPos);
		RaycastHit hit;
		if(!Physics.Raycast(ray, out hit, Mathf.Infinity, (int)layer)){
			return null;
		}

		// The collider may sit on a child of the object.
		Transform cur = hit.collider.transform;
		while(cur != null){
			AbstractRTSObject rtsObj = GameObjectToRTSObjectMap(cur.gameObject);
			if(rtsObj != null){
				return rtsObj;
			}
			cur = cur.parent;
		}
		return null;
	}

	/// <summary>
	/// Units, structures, decorations and items; null for anything else.
	/// </summary>
	public AbstractRTSObject GameObjectToRTSObjectMap(GameObject gameObj){
		if(gameObj == null){return null;}

		AbstractRTSObject rtsObj = null;
		if(mMapGameObjToRTSObj.TryGetValue(gameObj, out rtsObj)){
			return rtsObj;
		}
		if(mDecoMgr != null){
			rtsObj = mDecoMgr.GameObjectToRTSObjectMap(gameObj);
			if(rtsObj != null){return rtsObj;}
		}
		if(mItmMgr != null){
			rtsObj = mItmMgr.GameObjectToRTSObjectMap(gameObj);
		}
		return rtsObj;
	}

	/// <summary>
	/// The terrain point under the pointer (the first touch, else the mouse); Vector3.zero when no
	/// terrain is hit.
	/// </summary>
	public Vector3 TerrainScreenToWorldPosGet(){
		Vector3 scrnPos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
		Ray ray = Camera.main.ScreenPointToRay(scrnPos);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, (int)mLayerTerrain)){
			return hit.point;
		}
		return Vector3.zero;
	}

	//---------------------------------------------------------------------
	//	IEntity
	//---------------------------------------------------------------------
	public object ProcessMsg(RTS_ENTITY_MSG msg, params object[] param){
		switch(msg){
		case RTS_ENTITY_MSG.GAMEOBJ_TO_RTSOBJ_MAP:
			return GameObjectToRTSObjectMap(param[0] as GameObject);
		}
		return null;
	}

	//---------------------------------------------------------------------
	//	REGISTER
	//---------------------------------------------------------------------
	private void UnitRegister(UnitBase unit){
		if(mUnits.Contains(unit)){return;}

		mUnits.Add(unit);
		mMapGameObjToRTSObj[unit.gameObject] = unit;
		unit.unitsAll = mUnits;
		unit.mOnDestroyPre += UnitDestroyed;
	}

	private void UnitAnnounce(UnitBase unit){
		unit.ProcessMsg(RTS_ENTITY_MSG.UNIT_FACADE_SET, this);
		if(OnUnitCreated != null){
			OnUnitCreated(unit);
		}
	}

	private void StructureRegister(UnitStructure structure){
		if(mStructures.Contains(structure)){return;}

		mStructures.Add(structure);
		mMapGameObjToRTSObj[structure.gameObject] = structure;
		structure.mOnDestroyPre += StructureDestroyed;
		structure.mOnHiPtsDepleted += StructureHpDepleted;
	}

	private void StructureAnnounce(UnitStructure structure){
		structure.ProcessMsg(RTS_ENTITY_MSG.UNIT_FACADE_SET, this);
		if(OnStructureCreated != null){
			OnStructureCreated(structure);
		}
	}

	//---------------------------------------------------------------------
	//	CALLBACKS
	//---------------------------------------------------------------------
	private void UnitDestroyed(AbstractRTSObject rtsObj){
		UnitBase unit = (UnitBase)rtsObj;
		unit.mOnDestroyPre -= UnitDestroyed;
		mUnits.Remove(unit);
		mMapGameObjToRTSObj.Remove(unit.gameObject);

		if(OnUnitDestroyed != null){
			OnUnitDestroyed(unit);
		}
	}

	private void StructureDestroyed(AbstractRTSObject rtsObj){
		UnitStructure structure = (UnitStructure)rtsObj;
		structure.mOnDestroyPre -= StructureDestroyed;
		structure.mOnHiPtsDepleted -= StructureHpDepleted;
		// Remove keeps the others in order.
		mStructures.Remove(structure);
		mMapGameObjToRTSObj.Remove(structure.gameObject);

		if(OnStructureDestroyed != null){
			OnStructureDestroyed(structure);
		}
	}

	/// <summary>
	/// Hit points stay at 0 under further hits, which report depletion again; it is passed on once.
	/// </summary>
	private void StructureHpDepleted(AbstractRTSObject rtsObj){
		UnitStructure structure = (UnitStructure)rtsObj;
		structure.mOnHiPtsDepleted -= StructureHpDepleted;

		if(OnStructureHpDepleted != null){
			OnStructureHpDepleted(structure);
		}
	}

	private void DecoCreated(RtsObjectDeco deco){
		if(OnDecoCreated != null){
			OnDecoCreated(deco);
		}
	}

	private void DecoDestroyed(RtsObjectDeco deco){
		if(OnDecoDestroyed != null){
			OnDecoDestroyed(deco);
		}
	}
}
