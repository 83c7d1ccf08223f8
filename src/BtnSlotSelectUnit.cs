/*
 * Binds a unit type to the BtnSlotSelect on the same object. NONE shows the available slot, and
 * any other value shows the equipped state with the configured unit name and avatar. Unlike the
 * structure version, it sets no text for the empty slot.
 */
using UnityEngine;


[RequireComponent(typeof(BtnSlotSelect))]
public class BtnSlotSelectUnit : MonoBehaviour
{

	//-- Fields -----------------------------------------------------------------
	private BtnSlotSelect mBtn;
	private UNITS mType = UNITS.NONE;




	//-- Properties ----------------------------------
	public BtnSlotSelect btn { get { return mBtn; }}
	public UNITS type
	{
		get
		{
			return mType;
		}
		set
		{
			// Uses mBtn, so the value can only be set after Awake has run.
			mType = value;
			if (mType == UNITS.NONE)
			{
				mBtn.StateSet(BtnSlotSelect.STATE.AVAILABLE);
			}
			else
			{
				CfgUnitInfo unitInfo = CfgMgrFacade.Instance.UnitInfoGet(value);
				mBtn.StateSet(BtnSlotSelect.STATE.EQUIPPED);
				mBtn.NameSet(unitInfo.name);
				mBtn.UnitImgSet(GlobalDataGame.SpriteAvatarNameGet(value));
			}
		}
	}






	//-- Unity Method -------------------------------------------------
	void Awake()
	{
		mBtn = GetComponent<BtnSlotSelect>();
	}
	void Start()
	{
	}
}
