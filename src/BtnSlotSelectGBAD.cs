/*
 * Binds a structure type to the BtnSlotSelect on the same object. NONE shows the empty available
 * slot. Any other value looks up the configured info and shows the equipped state with its name
 * and avatar. Start fills in the empty slot's text and icon.
 */
using UnityEngine;



[RequireComponent(typeof(BtnSlotSelect))]
public class BtnSlotSelectGBAD : MonoBehaviour
{

	//-- Fields -----------------------------------------------------------------
	private BtnSlotSelect mBtn;
	private STRUCTURES mType = STRUCTURES.NONE;




	//-- Properties ----------------------------------
	public BtnSlotSelect btn { get { return mBtn; }}
	public STRUCTURES type
	{
		get
		{
			return mType;
		}
		set
		{
			// Uses mBtn, so the value can only be set after Awake has run.
			mType = value;
			if (mType == STRUCTURES.NONE)
			{
				mBtn.StateSet(BtnSlotSelect.STATE.AVAILABLE);
			}
			else
			{
				CfgUnitInfo unitInfo = CfgMgrFacade.Instance.StructureInfoGet(value);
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
		mBtn.AvailableSlotSet("Select Land Unit", "icon_stat_gbad");
	}
}
