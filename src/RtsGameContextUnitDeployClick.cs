using System;
using UnityEngine;

//handle when input is release to deploy units in the drop zone. for click deploy.
public class RtsGameContextUnitDeployClick : RtsGameContext {
	[SerializeField]
	private LayerMask mLayerTerrain;
	[SerializeField]
	private DropZoneBound mDropZone;

	private UNITS mCurSelectedType = UNITS.NONE;
	public UNITS curSelectedUnitType {
		get {
			return mCurSelectedType;
		}
		set {
			mCurSelectedType = value;
		}
	}
	
	public override void InputProcessGame (InputContext<RTSInputContext> inputContext)
	{
		switch(inputContext.curContext) {
		case RTSInputContext.SELECT:
			if(mCurSelectedType != UNITS.NONE) { //blank, no unit design to deploy yet
				Vector3 scrnPos = inputContext.scrnPosCur;
				Vector3 worldPt = ScrnToWorldPt(scrnPos, mLayerTerrain);
				// A zero world point means the ray found no terrain, and the click is ignored.
				if(worldPt != Vector3.zero) {
					if(mDropZone.IsWithinZone(worldPt)) {
						Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.MSG_DEPLOY_OUT_DROPZONE), Color.red);		
					}
					else {
						UnitDeploy(worldPt, scrnPos);
					}
				}
			}
			break;
		}
	}
	
	public override void InputProcessUI (InputContext<RTSInputContext> inputContext)
	{		
	}

	/// <summary>
	/// The unit spawns outside the zone at the position from DeployPosEval and faces the clicked
	/// target.
	/// </summary>
	private void UnitDeploy(Vector3 targetPos, Vector2 scrnPos) {
		CfgUnitInfo.Attr attr = CfgMgrFacade.Instance.MyUnitInfoAttrGet(mCurSelectedType);
		//evaluate start pos(air vehicles for example may need to start off screen and move into deploy zode
		Vector3 deployPos = DeployPosEval(targetPos);

		UnitBase unit = mUnitMgrFacade.UnitCreate(mCurSelectedType, attr, FACTION.OFFENSE, deployPos);
		// y is zeroed so the unit only turns around the vertical axis, even though it spawns
		// raised.
		Vector3 look = (targetPos - deployPos); look.y = 0;
		unit.RotationSet(Quaternion.LookRotation(look));

		mParentEntity.ProcessMsg(RtsGameContextMain.MSG.ON_UNIT_DEPLOYED, unit);
	}

	/// <summary>
	/// For example, with the closest zone point at (100,0,0) and the target at (50,0,0), the
	/// direction is (1,0,0) and the spawn is (300,200,0). F15 and F16 are pushed a further 800, to
	/// (1100,200,0).
	/// </summary>
	public Vector3 DeployPosEval(Vector3 targetPos) { 
		Vector3 deployPos = mDropZone.ClosestPtGet(targetPos);
		Vector3 deployDir = deployPos - targetPos; deployDir.Normalize();

		deployPos += deployDir * 200;

		switch(mCurSelectedType) {
		case UNITS.AIR_F15:
		case UNITS.AIR_F16:
			deployPos += deployDir * 800;
			break;
		}

		deployPos.y += 200;
		return deployPos;
	}
}
