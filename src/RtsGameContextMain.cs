/*
 * Abstract hub for the RtsGameContext children of its GameObject. Init finds the UnitMgrFacade and
 * initializes every child context found. It then calls OnInit, where a subclass picks the active
 * contexts with ContextsSet. Input and messages go to the active contexts in array order, and the
 * first non-null reply to a message wins.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class RtsGameContextMain : MonoBehaviour, IEntity<RtsGameContextMain.MSG> {
    public enum MSG {
        SELECTION_CLEAR,

        ON_RTS_OBJ_DRAGGED,
        ON_RTS_OBJ_DROPPED,
        ON_RTS_OBJ_SELECTED,
        ON_RTS_OBJ_DESELECTED,
        ON_RTS_OBJ_CLICKED,
        ON_RTS_OBJ_ROTATE,
        
        ON_UNIT_DEPLOYED,
        IS_STRUCTURE_PLACEABLE,
        STRUCTURE_PLACED,
        ON_TERRAIN_CLICKED,
    }

    protected UnitMgrFacade mUnitMgrFacade;
    //===========================
    //  ABSTRACT
    //===========================
    protected abstract void OnInit();

    //===========================
    //  VAR
    //===========================
    protected RtsGameContext[] mContexts = new RtsGameContext[0];

    protected RtsGameContextMain() {
    }

    public void Init() {
        // Init must run before any input or message, since contexts and this hub both use the
        // facade.
        mUnitMgrFacade = FindObjectOfType<UnitMgrFacade>();

        // Every child context is initialized, even ones later left out of mContexts.
        RtsGameContext[] contextsFound = GetComponentsInChildren<RtsGameContext>();
        for (int i = 0; i < contextsFound.Length; ++i) {
            contextsFound[i].Init(mUnitMgrFacade, this);
        }
        OnInit();
    }

    //===========================
    //  FUNC
    //===========================
    protected void ContextsSet(params RtsGameContext[] contexts) {
        // Null entries are dropped, so a subclass can pass contexts that may not be assigned.
        List <RtsGameContext> temp = new List<RtsGameContext>();
        for (int i = 0; i < contexts.Length; ++i) {
            if (contexts[i] != null) temp.Add(contexts[i]);
        }
        mContexts = temp.ToArray();
    }

    //===========================================
    //  RtsInputContext
    //===========================================
    public virtual void InputProcessGame(InputContext<RTSInputContext> inputContext) {
        for (int i = 0; i < mContexts.Length; ++i) {
            mContexts[i].InputProcessGame(inputContext);
        }
    }

    public virtual void InputProcessUI(InputContext<RTSInputContext> inputContext){
        for (int i = 0; i < mContexts.Length; ++i) {
            mContexts[i].InputProcessUI(inputContext);
        }
    }

    //===========================================
    //  IEntity
    //===========================================
    public virtual object ProcessMsg(MSG msg, params object[] param) {
        object nRes = null;
        // Order matters: once a context returns non-null, later contexts never see the message. If
        // none answers, the result is null, which callers such as IS_STRUCTURE_PLACEABLE treat as
        // their default.
        for (int i = 0; i < mContexts.Length; ++i) {
            nRes = mContexts[i].ProcessMsg(msg, param);
            if (nRes != null) {
                return nRes;
            }
        }
        return nRes;
    }

    public void ShooterAllEnabled(bool enable) {
        // Both lists are copied to arrays before messages are sent.
        UnitBase[] uss = mUnitMgrFacade.unitsAll.ToArray();
        UnitStructure[] sss = mUnitMgrFacade.structuresAll.ToArray();
        for (int i = 0; i < uss.Length; ++i) {
            uss[i].ProcessMsg(RTS_ENTITY_MSG.SHOOTER_ENABLE, enable);
        }

        for (int i = 0; i < sss.Length; ++i) {
            sss[i].ProcessMsg(RTS_ENTITY_MSG.SHOOTER_ENABLE, enable);
        }
    }
}
