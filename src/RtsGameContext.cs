/*
 * Base for game contexts run by RtsGameContextMain. Subclasses handle game and UI input, Init
 * gives them the unit manager facade and their parent, and ProcessMsg ignores every message unless
 * overridden.
 */
using UnityEngine;

public abstract class RtsGameContext : MonoBehaviour, IEntity<RtsGameContextMain.MSG> {
	protected UnitMgrFacade mUnitMgrFacade;
	protected RtsGameContextMain mParentEntity;

	protected RtsGameContext() {}
	
	public abstract void InputProcessGame(InputContext<RTSInputContext> inputContext);
	public abstract void InputProcessUI(InputContext<RTSInputContext> inputContext);

	public virtual void Init(UnitMgrFacade facade, RtsGameContextMain parent) {
		mUnitMgrFacade = facade;
		mParentEntity = parent;
	}

	protected Vector3 ScrnToWorldPt(Vector2 scrnPos, LayerMask layer) {
		Ray ray = Camera.main.ScreenPointToRay(scrnPos);
		RaycastHit hit;
		// Returns the hit point on the given layers, or Vector3.zero when the ray hits nothing.
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, (int)layer)) {
			return hit.point;
		}
		return Vector3.zero;
	}

	public virtual object ProcessMsg(RtsGameContextMain.MSG msg, params object[] param) {return null;}
}
