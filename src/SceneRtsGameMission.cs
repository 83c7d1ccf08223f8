/*
 * Drives a navigation mission scene. Each area-passed event from the game updates the score label
 * and floats a green "+ 1pt" label at that area. During the briefing, instruction indices from the
 * base class move the camera to the target, to the GBAD or back to the start. This is done through
 * a small state machine whose coroutines share the enum values' names. State entries show the
 * score in pre-game and open a summary window for success, time-out or failure. Success and
 * time-out grant 100 points per area passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneRtsGameMission : SceneRtsGameMissionBase
{
	//--
	[SerializeField]	LblBounce			mLblScore;
	[SerializeField]	PoolLblFloating		mLblFloatPooler;
	[SerializeField]	GameObject			mLblScoreContainer;
	//--

	[SerializeField][Header("BRIEFING")]	Transform	mBriefingLookAt;
	[SerializeField]						Transform	mBriefingLookAtGBAD;

	enum Instruction
	{
		InstructMoveTarget,
		InstructMoveGBAD,
		InstructMoveBack
	}

	RtsGameMission					mGame;
	StateMachine<Instruction>		mStateInstruction;

	//----------------------------------------------	
	protected override void OnAwake()
	{
		base.OnAwake();

		mGame = mGameAbstract as RtsGameMission;
		mGame.mOnAreaPassed	+= OnAreaPassed;

		// The machine is only built here; it first runs when instruction index 3 or 4 calls Start.
		mStateInstruction = new StateMachine<Instruction>(this, Instruction.InstructMoveTarget);
	}
	//----------------------------------------------	
	void OnAreaPassed(int passed, AreaCircle area)
	{
			mLblScore.LblSet(passed);
			mLblFloatPooler.Show("+ 1pt", area.position, 50, Color.green, true);
	}

	//----------------------------------------------	
	protected override void OnInstructionNxt(int instructionidx)
	{
		// Indices 3 and 4 restart the machine in a given state, while 5 only sets nextState, which
		// relies on the machine already running. Other indices leave the camera where it is.
		switch(instructionidx)
		{
			case	3:
					mStateInstruction.Start(Instruction.InstructMoveGBAD);
					break;
			case	4:
					mStateInstruction.Start(Instruction.InstructMoveTarget);
					break;
			case	5:
					mStateInstruction.nextState = Instruction.InstructMoveBack;
					break;
		}
	}
	//----------------------------------------------	
	IEnumerator	InstructMoveTarget()
	{
				// After the camera move finishes, the coroutine idles each frame while the machine
				// is updating, so the view holds until the next instruction changes state.
				yield	return	StartCoroutine( WaitForCameraMove(mBriefingLookAt.position, 20, 1, -100));

				while(mStateInstruction.isUpdating)
				{
					yield return new WaitForEndOfFrame();
				}
	}
	//----------------------------------------------	
	IEnumerator	InstructMoveGBAD()
	{
				yield	return	StartCoroutine( WaitForCameraMove(mBriefingLookAtGBAD.position, 20, 1, -100));

				while(mStateInstruction.isUpdating)
				{
					yield return new WaitForEndOfFrame();
				}
	}
	//----------------------------------------------	
	IEnumerator	InstructMoveBack()
	{
				// Returns the camera to the game's start look-at with its own move arguments,
				// unlike the two briefing looks.
				yield	return	StartCoroutine( WaitForCameraMove(mGame.startLookAtRef.position, 10, 1, 0));

				while(mStateInstruction.isUpdating)
				{
					yield return new WaitForEndOfFrame();
				}
	}
	//----------------------------------------------
    protected override void OnStateEnter(SceneRtsGameMissionBase.STATE curState)
    {
		int		rewardPoint= 0;
		GlobalDataGame	gData = GlobalDataGame.Instance;
		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StatePreGame:
				// The score container becomes visible only once pre-game is entered.
				mLblScoreContainer.SetActive(true);
				mLblMsg.Show(.3f);
			break;

		case	SceneRtsGameMissionBase.STATE.StateSuccess:
			rewardPoint = VpRewardGet();

			mWndSummary.ModeSuccessInit( "Well done! You have successfully navigated through all the targets."
										, rewardPoint, "MISSION SUCCESS!");
			mWndSummary.WndOpen();
			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateOutOfTime:
			rewardPoint = VpRewardGet();
			// With areaPassed = 4, this reads "...navigated through 4 targets".
			string outOfTimeMsg = string.Format(	"You ran out of time. You have successfully navigated through {0} targets"
											, mGame.areaPassed);
			mWndSummary.ModeOutOfTimeInit(outOfTimeMsg, rewardPoint, "Out of time");
			mWndSummary.WndOpen();
			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateFail:
			// Failure grants no points; MyVptUpdate is not called.
			mWndSummary.ModeFailInit("All UAVs destroyed.");
			mWndSummary.WndOpen();
			break;
		}
    }
	//----------------------------------------------	
	int VpRewardGet()
	{
		// For example, 7 areas passed gives 700 points.
		return	mGame.areaPassed * 100;
	}
}
