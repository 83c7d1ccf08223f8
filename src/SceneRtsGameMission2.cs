/*
 * Drives a supply-delivery mission scene. Each item-dropped event updates the score label and
 * floats a green "+ 1pt" label at the dropped item. During the briefing, instruction indices move
 * the camera in turn to the supply point, the target area, the GBAD and back to the game's start
 * view. This runs through a state machine whose coroutines share the enum values' names. State
 * entries show the score in pre-game and open summaries on success, time-out or failure. Success
 * and time-out pay 100 points per item dropped.
 */
using UnityEngine;
using System.Collections;

public class SceneRtsGameMission2 : SceneRtsGameMissionBase
{
	//--
	[SerializeField]	LblBounce			mLblScore;
	[SerializeField]	PoolLblFloating		mLblFloatPooler;
	[SerializeField]	GameObject			mLblScoreContainer;
	//-------

	[SerializeField][Header("BRIEFING")]	Transform	mBriefingLookAtArea;
	[SerializeField]						Transform	mBriefingLookAtSupply;
	[SerializeField]						Transform	mBriefingLookAtGBAD;

	enum Instruction
	{
		InstructMoveTarget,
		InstructMoveSupply,
		InstructMoveGBAD,
		InstructMoveBack
	}

	RtsGameMission2					mGame;
	StateMachine<Instruction>		mStateInstruction;

	//----------------------------------------------	
	protected override void OnAwake()
	{
		base.OnAwake();

		mGame = mGameAbstract as RtsGameMission2;
		// The handler receives the running dropped count, which is written straight to the score
		// label.
		mGame.mOnItmDropped	+= OnItmDropped;

		// The machine is built with InstructMoveTarget but is not started until instruction index
		// 2.
		mStateInstruction = new StateMachine<Instruction>(this, Instruction.InstructMoveTarget);
	}
	//----------------------------------------------	
	void OnItmDropped(int dropped, RtsObjectItm itm)
	{
			mLblScore.LblSet(dropped);
			mLblFloatPooler.Show("+ 1pt", itm.position, 50, Color.green, true);
	}

	//----------------------------------------------	
	protected override void OnInstructionNxt(int instructionidx)
	{
		// Only index 2 calls Start, beginning at the supply look. Indices 4, 5 and 6 just set
		// nextState and so depend on that start. Index 3 and any others change nothing, so the
		// camera stays on the supply point.
		switch(instructionidx)
		{
			case	2:
					mStateInstruction.Start(Instruction.InstructMoveSupply);
					break;

			case	4:
					mStateInstruction.nextState = Instruction.InstructMoveTarget;
					break;
			case	5:
					mStateInstruction.nextState = Instruction.InstructMoveGBAD;
					break;

			case	6:
					mStateInstruction.nextState = Instruction.InstructMoveBack;
					break;
		}
	}
	//----------------------------------------------	
	IEnumerator	InstructMoveTarget()
	{
				// Each coroutine moves the camera, then waits frame by frame while the machine is
				// updating, so the view holds until nextState changes.
				yield	return	StartCoroutine( WaitForCameraMove(mBriefingLookAtArea.position, 20, 1, -100));

				while(mStateInstruction.isUpdating)
				{
					yield return new WaitForEndOfFrame();
				}
	}
	//----------------------------------------------	
	IEnumerator	InstructMoveSupply()
	{
				yield	return	StartCoroutine( WaitForCameraMove(mBriefingLookAtSupply.position, 20, 1, -100));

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
				// Here the return move uses the same arguments as the briefing looks, aimed at the
				// game's start look-at.
				yield	return	StartCoroutine( WaitForCameraMove(mGame.startLookAtRef.position, 20, 1, -100));

				while(mStateInstruction.isUpdating)
				{
					yield return new WaitForEndOfFrame();
				}
	}
	//----------------------------------------------
    protected override void OnStateEnter(SceneRtsGameMissionBase.STATE curState)
    {
		int		rewardPoint = 0;
		GlobalDataGame	gData = GlobalDataGame.Instance;

		switch(curState)
		{
		case	SceneRtsGameMissionBase.STATE.StatePreGame:
				// The score container and message label are revealed on entering pre-game.
				mLblScoreContainer.SetActive(true);
				mLblMsg.Show(.3f);
			break;

		case	SceneRtsGameMissionBase.STATE.StateSuccess:
			rewardPoint = VpRewardGet();
			mWndSummary.ModeSuccessInit( "Well done! You have successfully delivered the supplies."
										, rewardPoint, "MISSION SUCCESS!");
			mWndSummary.WndOpen();
			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateOutOfTime:
			rewardPoint = VpRewardGet();

			// With itmsDropped = 3, this reads "...delivered 3 supplies".
			string outOfTimeMsg = string.Format("You ran out of time. You have successfully delivered {0} supplies"
											, mGame.itmsDropped);
			
			mWndSummary.ModeOutOfTimeInit(outOfTimeMsg, rewardPoint, "Out of time");
			mWndSummary.WndOpen();
			gData.MyVptUpdate(rewardPoint);
			break;

		case	SceneRtsGameMissionBase.STATE.StateFail:
			// Failure opens its window without calling MyVptUpdate, so no points are added.
			mWndSummary.ModeFailInit("All units destroyed.");
			mWndSummary.WndOpen();
			break;
		}
    }
	//--------------	
	int VpRewardGet()
	{
		// For example, 5 items dropped gives 500 points.
		return	mGame.itmsDropped * 100;
	}	
}
