/*
 * Settles an attack match's outcome for both players. On victory it credits the local player
 * through the attack-reward rules plus a caller bonus and removes that opponent from the local
 * game data. It then sends the opponent their defense losses and a defense log. On defeat it sends
 * the opponent their defense rewards and log first, then applies the local attack losses. Both
 * paths cap the opponent's VP with the opponent's upgraded cap. Both also serialise into the log
 * the deployed and casualty counts given at construction.
 */
using UnityEngine;

public class RtsGameAtkPostGameEval {
	//================================================================================
	//memvars
	//================================================================================
	private int[] mUnitsDeployed;
	private int[] mUnitsCasualty;

	public RtsGameAtkPostGameEval(int[] unitsDeployed, int[] unitsCasualty){
		mUnitsDeployed = unitsDeployed;
		mUnitsCasualty = unitsCasualty;
	}
	public void RewardEvalVictory(out int rewardRp, out int rewardVp, out int rewardXp,int bonusVp){
		GlobalDataGame gdg = GlobalDataGame.Instance;
		NetworkMgr nwk = NetworkMgr.Instance;
		PlayerGameInfo opponent = gdg.playerInfoOpponentCur;
		PlayerGameInfo mine = gdg.playerGameInfoMine;

		Rewards.AtkEvalReward (mine, opponent, out rewardRp, out rewardVp, out rewardXp);
		// Only the local VP update includes bonusVp, and the bonus is never sent to the opponent.
		gdg.MyVptUpdate (rewardVp+bonusVp);
		gdg.MyRepUpdate (rewardRp);
		gdg.MyExpUpdate (rewardXp);
		gdg.OpponentRemove (opponent);


		int lostRpTemp,lostVpTemp,lostXpTemp;
		Rewards.DefEvalLoss (
			mine,
			opponent,
			out lostRpTemp,
			out lostVpTemp,
			out lostXpTemp
		);
		//create defence log
		nwk.OpponentVictoryReputationUpdate(opponent.info.accountId, lostVpTemp,lostRpTemp,lostXpTemp,OpponentVpCapGet());
		// isWin is from the defender's side, so the attacker's victory is logged as false along
		// with the opponent's losses.
		nwk.OpponentDefenseLogUpdate(opponent.info.accountId,DefenseLogCreate(mine.info.accountId, false, lostVpTemp,lostRpTemp,lostXpTemp));

	}
	public void RewardEvalDefeat(out int lossRp, out int lossVp, out int lossXp){
		GlobalDataGame gdg = GlobalDataGame.Instance;
		NetworkMgr nwk = NetworkMgr.Instance;
		PlayerGameInfo opponent = gdg.playerInfoOpponentCur;
		PlayerGameInfo mine = gdg.playerGameInfoMine;

		int rewardRp, rewardVp, rewardXp;
		int bonusVp = 0;

		Rewards.DefEvalReward (
			mine,
			opponent,
			out rewardRp,
			out rewardVp,
			out rewardXp
		);
		nwk.OpponentVictoryReputationUpdate(opponent.info.accountId, rewardVp+bonusVp,rewardRp,rewardXp,OpponentVpCapGet());
		nwk.OpponentDefenseLogUpdate(opponent.info.accountId, DefenseLogCreate(mine.info.accountId, true, rewardVp+bonusVp, rewardRp, rewardXp));
		Rewards.AtkEvalLoss (mine, opponent, out lossRp, out lossVp, out lossXp);

		gdg.MyVptUpdate (lossVp);
		gdg.MyRepUpdate (lossRp);
		gdg.MyExpUpdate (lossXp);

	}

	/// <summary>
	/// Applies the opponent's upgrade progress for AWO_C3 to the default VP cap, so the opponent's
	/// update carries the opponent's own cap rather than the local one.
	/// </summary>
	private int OpponentVpCapGet(){
		CfgMgrFacade cfgFacade = CfgMgrFacade.Instance;
		PlayerGameCfg oppGameCfg = cfgFacade.oppCfgGame;
		int result = cfgFacade.UpgradeStatCurApply (
			CfgUpgradeInfo.VOC.AWO_C3,
			GameDefs.VP_CAP_DEFAULT,
			oppGameCfg.cfgUpgradeProgress
		);
		Debug.Log ("VP CAP:" + result);
		return result;

	}
	private string DefenseLogCreate(int oppAccId, bool isWin, int vp, int rp, int xp){
		// The log's last flag is the inverse of the global revenge flag, so a revenge attack is
		// logged with it false.
		bool isNotRevenge = !GlobalDataGame.Instance.isRevenge;
		DefenseLog log = new DefenseLog (oppAccId,
			isWin,
			vp,
			rp,
			xp,
			isNotRevenge
		);
		for (int i = 0; i < 3; i++) {
			log.UnitDeployedSet ((UNITS)i, mUnitsDeployed [i]);
			log.UnitDestroyedSet ((UNITS)i, mUnitsCasualty [i]);
		}
		return log.JsonSerialize ();
	}
}
