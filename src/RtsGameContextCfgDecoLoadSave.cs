/*
 * Saves and restores the decoration layout. CfgDecoGet first asks the parent entity whether the
 * current placement is valid. If it is, it snapshots every decoration's type, position and Euler
 * rotation into a CfgDecoLayout, which CfgDecoGetJson serializes without indentation. Loading runs
 * the other way: the string overload deserializes the layout and hands it to the object overload,
 * which recreates decorations up to a per-type deploy count.
 */
using UnityEngine;


using Newtonsoft.Json;

public class RtsGameContextCfgDecoLoadSave : RtsGameContext {
    public RtsGameContextCfgDecoLoadSave() {}

    //===========================================
    //	func
    //===========================================
    public string CfgDecoGetJson() {
        CfgDecoLayout cfg = CfgDecoGet();
        return (cfg != null) ? cfg.JsonSerialize(Formatting.None) : null;
    }

    public CfgDecoLayout CfgDecoGet() {
        object oRes = mParentEntity.ProcessMsg(RtsGameContextMain.MSG.IS_STRUCTURE_PLACEABLE);
        // A null reply means no context answered the message, and that counts as placeable.
        bool bPlaceable = (oRes == null) ? true : (bool)oRes;
        if (!bPlaceable) {
            Notifier.Instance.Show("Decoration is not placeable.", Color.red); 
            return null;
        }

        CfgDecoLayout nRes = new CfgDecoLayout();
        foreach (var cur in mUnitMgrFacade.decosAll) {
            nRes.DecoAdd(cur.type, cur.position, cur.transform.rotation.eulerAngles);    
        }
        return nRes;
    }

    public void LayoutLoad(CfgDecoLayout cfg, CfgDeployInfoDeco deployDeco) {
        int[] countDeployed = new int[(int)DECORATIONS.MAX];

        // The list is walked from its end. countDeployed counts every entry of a type, including
        // skipped ones, so if CountGet gives 2 for a type with three entries, only the last two
        // entries in the list are created.
        for (int i = cfg.decoList.Count - 1; i >= 0; --i) {
            CfgDecoLayout.Attr cur = cfg.decoList[i];

            int idxType = (int)cur.mType;
            int countDeploy = deployDeco.CountGet(cur.mType);

            if (countDeployed[idxType] < countDeploy) {
                mUnitMgrFacade.DecoCreate(cur.mType, cur.mPos.ToVector3(), cur.mRot.ToVector3());    
            }

            ++countDeployed[idxType];
        }
    }

    public void LayoutLoad(string jsonCfg, CfgDeployInfoDeco deployDeco) {
        CfgDecoLayout cfg = JsonCfg<CfgDecoLayout>.JsonDeserialize(jsonCfg);
        // If deserialization yields null, nothing is loaded and no decorations are created.
        if (cfg != null) {
            LayoutLoad(cfg, deployDeco);
        }
    }



    //===========================================
	//	RtsGameContext
	//===========================================
    public override void InputProcessGame(InputContext<RTSInputContext> inputContext)
    {
    }

    public override void InputProcessUI(InputContext<RTSInputContext> inputContext)
    {
    }
}
