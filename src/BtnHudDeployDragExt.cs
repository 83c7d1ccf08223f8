/*
 * Base for components that extend a BtnHudDeployDrag on the same GameObject: Awake fetches the
 * button and Start subscribes the subclass's OnDown to the button's press.
 */
using UnityEngine;

/// <summary>
/// BtnHudDeployDrag extender - provides extended behavior
/// </summary>
[RequireComponent (typeof (BtnHudDeployDrag))]
public abstract class BtnHudDeployDragExt : MonoBehaviour
{
	protected BtnHudDeployDrag mBtn;
	public BtnHudDeployDrag btn { get { return mBtn; } }

	#region PRIVATE - Unity methods
	void Awake(){ mBtn = GetComponent<BtnHudDeployDrag>(); }
	
	void Start()
	{
		// Subscribing in Start lets BtnHudDeployDrag.Awake cache uiItm first, since Unity runs
		// Awake on active objects before any Start.
		mBtn.uiItm.OnDown += OnDown;
	}
	#endregion
	
	#region PRIVATE - Interface methods
	protected abstract void OnDown();
	#endregion
}
