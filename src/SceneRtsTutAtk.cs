/*
 * Runs the attack-game tutorial as a chain of coroutines, one per Sequence value, each with the
 * same name as its value and driven by mSequence. OnStart fills the deploy panel with up to three
 * Apache slots and starts at SeqIntro. Each step except SeqDone ends by setting
 * mSequence.nextState, going from an intro message to a guided first deployment, then to deploying
 * the rest until no defence unit remains. The steps wait on panel state, game counters and game
 * events, adding a handler for each wait and removing it once the wait ends. The member
 * OnUnitDeployed, subscribed for the scene's whole life, keeps each HUD slot in step with its
 * deployed unit.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Tutorial for starting attack game
/// </summary>
public class SceneRtsTutAtk : SceneRtsTutBase
{
    [SerializeField]
    HUDPanelDeployUnit      mPanelUnitDeploy;
    /// <summary>
    /// Set in OnAwake by casting the base game object; every step below relies on it being an
    /// RtsGameAttack.
    /// </summary>
    RtsGameAttack           mGame;
    [SerializeField]
    UnitStructure           mStructureGBAD;
    [SerializeField]
    Transform               mLookRefRemaining;
    /// <summary>
    /// Added to the y of a HUD slot position before the arrow is placed there; every arrow-on-slot
    /// call below uses it.
    /// </summary>
    const   float           PANEL_SLOT_OFFSET = 0.12f;

    enum Sequence
    {
        SeqIntro,
        SeqDeployUnitFirst,
        SeqDeployUnitRemaining,
        SeqDone,
    }
    StateMachine<Sequence>  mSequence;
    ////////////////////////////////////////////////////////
    // SceneTutorial
    ////////////////////////////////////////////////////////
    override protected void OnAwake()
    {
        base.OnAwake();
        mGame = mGameAbstract as RtsGameAttack;
        mSequence         = new StateMachine< Sequence >(this, Sequence.SeqIntro);
        // Subscribed once here, so every deployment, including those made during the tutorial
        // steps, updates its HUD slot.
        mGame.mOnUnitDeployed  += OnUnitDeployed;
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    override protected void OnStart()
    {
        // Slots 0 to 2 get AIR_APACHE and every later slot gets NONE, so with three or more slots
        // the panel offers exactly three units; SeqDeployUnitRemaining checks for that same count
        // of 3.
        UNITS[] units = new UNITS[GameDefs.DEPLOY_SLOT_MAX];
        for (int i = 0; i < units.Length; i++)
        {
            if      (i < 3) units[i] = UNITS.AIR_APACHE;
            else            units[i] = UNITS.NONE;
        }
        mPanelUnitDeploy.PanelUnitInit( units );
        mGame.gameCam.IntroZoomOut(new Vector3(0, 1, 864), 1, null);
        mGame.AtkCountSetup();
        mGame.DefCountSetup();
        mSequence.Start( Sequence.SeqIntro );
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    override protected void OnInputProcessGame(InputContext< RTSInputContext > input)
    {
        // Reads the base-class mInputContext rather than the input argument; only SELECT is
        // handled, and each select copies the panel's selected slot index into the game.
        switch ( mInputContext.curContext )
        {
            case RTSInputContext.SELECT:
                {
                    int slotSelected = mPanelUnitDeploy.curSelectedSlotIdx;
                    mGame.curSelectedSlotIdx = slotSelected;
                    // A SELECT with no slot chosen (index -1) shows a red hint in every step
                    // except SeqDeployUnitFirst, where it stays silent.
                    if (slotSelected == -1 && mSequence.curState != Sequence.SeqDeployUnitFirst)
                    {
                        Notifier.Instance.Show(StringDefs.StrGet(STR_DEF.MSG_SELECT_OTHER_SLOT), Color.red);
                    }
                }
                break;
        }
    }
	////////////////////////////////////////////////////////
	// Sequence
	////////////////////////////////////////////////////////
    const float     CAM_MOVE_DUR = 1f;

    IEnumerator     SeqIntro()
    {        
        yield return StartCoroutine(WaitForMsg( "Let's prepare our attack force to battle the enemy." ));
        mSequence.nextState = Sequence.SeqDeployUnitFirst;
        yield break;
    }
    IEnumerator     SeqDeployUnitFirst()
    {
        // One flag serves three waits in turn: a unit selection, a deployment and a structure
        // loss. It is reset to false before each new wait.
        bool isSequenceDone = false;
        {
            LblContentSet( "Select a unit by clicking on a slot on the HUD.");
            ArrowPosSet(mPanelUnitDeploy.SlotPosGetNxtAvailable() + new Vector3(0, PANEL_SLOT_OFFSET, 0), 0);
        }
        while (!isSequenceDone)
        {
            if (mPanelUnitDeploy.curSelectedUnit != UNITS.NONE ) isSequenceDone = true;
            yield return new WaitForEndOfFrame();
        }
        {
            isSequenceDone = false;
            // Once a unit is picked, panel input is turned off and the arrow moves over the GBAD
            // structure, raised 200 units above its position.
            mPanelUnitDeploy.InputEnable(false);
            ArrowPosSetWorld(mStructureGBAD.position, 0, new Vector3(0, 200, 0));
        }

        yield return StartCoroutine(WaitForMsg( "Now let's begin attacking. Attack an enemy target by clicking on them."));
        // The arrow then moves to a point 400 units along the structure's forward axis, in step
        // with the message about deploying toward a destination.
        ArrowPosSetWorld(mStructureGBAD.position, 0,                                mStructureGBAD.transform.forward * 400);
        yield return StartCoroutine(WaitForMsg( 
            "You can also deploy your unit toward a destination, and the unit will seek the closest target from there."));
        ArrowShow(false);
        LblContentSet( "Let's continue. Tap on the enemy target or the terrain to deploy the unit.");

        // This local delegate shares the member handler's name but is a separate subscriber; on a
        // deployment both run, the member one updating the HUD slot and this one ending the wait.
        System.Action<int> OnUnitDeployed = new System.Action<int>((slot) =>
        {
            isSequenceDone = true;
            mPanelUnitDeploy.InputEnable(false);
        });
        mGame.mOnUnitDeployed += OnUnitDeployed;
        while (!isSequenceDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // Removed once the wait ends, so later deployments no longer set this step's flag.
        mGame.mOnUnitDeployed -= OnUnitDeployed;
        isSequenceDone = false;
        ArrowShow(false);
        LblContentSet( "The unit has been deployed and it will now begin seek and attack.");
        System.Action<UnitStructure> OnDestroyed = new System.Action<UnitStructure>((curStruct) =>
        {
            isSequenceDone = true;
        });
        // Any destroyed defence structure ends this wait, not only the GBAD one the arrow pointed
        // at.
        mGame.mOnStructureDestroyedDef += OnDestroyed;
        while (!isSequenceDone)
        {
            yield return new WaitForEndOfFrame();
        }
        mGame.mOnStructureDestroyedDef -= OnDestroyed;
        yield return StartCoroutine(WaitForMsg( "Well done, the target has been eliminated."));
        mSequence.nextState = Sequence.SeqDeployUnitRemaining;
        yield break;
    }

    IEnumerator         SeqDeployUnitRemaining()
    {
        bool        isSequenceDone = false;
        
        // Panel input comes back on and shooters are paused while the message shows; they resume
        // only after it is dismissed.
        mPanelUnitDeploy.InputEnable(true);
        mGame.ShooterAllEnabled(false);
        ArrowPosSet(mPanelUnitDeploy.SlotPosGetNxtAvailable() + new Vector3(0, PANEL_SLOT_OFFSET, 0), 0);

        yield return StartCoroutine(WaitForMsg(
            "Now let's deploy the remaining units for the remaining targets."));
        mGame.ShooterAllEnabled(true);
        mGame.gameCam.LookAtLerp(mLookRefRemaining.position, CAM_MOVE_DUR);

        // Runs on each deployment. The arrow follows the next free slot, and when atkUnitDeployed
        // reaches 3, the number of Apache slots set in OnStart, the final hint shows and the arrow
        // hides.
        System.Action<int> OnDeployed = new System.Action<int>((deployed) => {
            ArrowPosSet(mPanelUnitDeploy.SlotPosGetNxtAvailable() + new Vector3(0, PANEL_SLOT_OFFSET, 0), 0);
            if (mGame.atkUnitDeployed == 3)
            {  // last
                LblContentSet( "Great, all units deployed. The game is won when all targets are eliminated.");
                ArrowShow(false);
            }
        });
        
        mGame.mOnUnitDeployed += OnDeployed;
        // The step ends once defUnitRemaining is zero or below, checked once per frame, whether or
        // not every unit was used.
        while (!isSequenceDone)
        {
            if (mGame.defUnitRemaining <= 0) {
                isSequenceDone = true;
            }
            yield return new WaitForEndOfFrame();
        }
        {
            mGame.mOnUnitDeployed -= OnDeployed;
            mSequence.nextState = Sequence.SeqDone;
        }
        yield break;
    }
    IEnumerator SeqDone()
    {
        // Zooms from the current zoom to 30 over 1 second while the closing messages play.
        mGame.gameCam.ZoomTarget(mGame.gameCam.zoomCur, 30, 1, null);
        yield return StartCoroutine(WaitForMsg("Well done! all the targets have been eliminated. " +
                                    "You are now ready for battle.")
        );

        yield return StartCoroutine(WaitForMsg("You can revisit this tutorial by going to\n" +
                                    "Settings -> Tutorial")
        );

        // These are the same finishing actions as the skip button in the base class: mark the
        // tutorial done and fade to the defence setup scene.
        GlobalDataGame.Instance.isTutorialCompleted = true;
        SceneMgr.Instance.overlayColor = Color.white;
        SceneMgr.Instance.SetNextScene( "SceneRTSGameDefenceSetup", SceneMgr.TRANSITION.FADE );

        // Keeps this coroutine yielding each frame until the state machine reports it is no longer
        // updating.
        while(mSequence.isUpdating)
        yield return new WaitForEndOfFrame();
    }
	////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////
    void        OnUnitDeployed(int slotIdx)
    {
        // Marks the slot used, then ties the game's per-slot HP and destroyed events to that
        // slot's HUD button.
        mPanelUnitDeploy.PanelUnitDeployed( slotIdx );
        BtnHudDeploy btnHud = mPanelUnitDeploy.SlotGet(slotIdx);
        mGame.UnitEventSubHpUpd( slotIdx, btnHud.BarHpUpdate );
        mGame.UnitEventSubDestroyed( slotIdx, btnHud.BtnStateSetDestroyed );
    }
}
