/*
 * Turns the reward formula config into NCalc expressions held in static fields and evaluates them
 * for a fight between two players. Init must run before any evaluation. Each evaluation writes the
 * current players' values into the shared expression's parameters and converts the result to int,
 * so the same expression objects are reused on every call.
 */
using UnityEngine;
using System;
using NCalc;

public static class Rewards {

	private static RewardExp mExpressionAtkWon;
	private static RewardExp mExpressionAtkLost;
	private static RewardExp mExpressionDefWon;
	private static RewardExp mExpressionDefLost;
	private static Expression mExpressionBonusUnitDestroyed;

	/// <summary>
	/// Calling this again replaces all five expressions with ones built from the new config.
	/// </summary>
	public static void Init(string jsonCfg) {
		RewardExpression exp = RewardExpression.JsonDeserialize(jsonCfg);
		mExpressionAtkWon = new RewardExp(exp.mAtkWon);
		mExpressionAtkLost = new RewardExp(exp.mAtkLost);
		mExpressionDefWon = new RewardExp(exp.mDefWon);
		mExpressionDefLost = new RewardExp(exp.mDefLost);
		mExpressionBonusUnitDestroyed = new Expression(exp.mUnitDestroyedBonus);
		Debug.Log("REWARD CFG INIT");
	}

	public static void AtkEvalReward(PlayerGameInfo attacker, PlayerGameInfo defender,
	                             out int rewardRp, out int rewardVp, out int rewardXp) {

		int defRep = defender.info.rep;
		if(0 == defRep) {
			defRep = 1;
		}

		// The formulas can use the parameters atkRp, atkVp, defRp and defVp, which ExpressionEval
		// sets.
		rewardRp = ExpressionEval(mExpressionAtkWon.mRp, attacker, defender);
		rewardVp = ExpressionEval(mExpressionAtkWon.mVp, attacker, defender);
		rewardXp = ExpressionEval(mExpressionAtkWon.mXp, attacker, defender);
	}

	public static void AtkEvalLoss(PlayerGameInfo attacker, PlayerGameInfo defender,
	                           out int lossRp, out int lossVp, out int lossXp) {

		lossRp = ExpressionEval(mExpressionAtkLost.mRp, attacker, defender);
		lossVp = ExpressionEval(mExpressionAtkLost.mVp, attacker, defender);
		lossXp = ExpressionEval(mExpressionAtkLost.mXp, attacker, defender);
	}

	
	public static void DefEvalReward(PlayerGameInfo attacker, PlayerGameInfo defender,
	                             out int rewardRp, out int rewardVp, out int rewardXp) {

		rewardRp = ExpressionEval(mExpressionDefWon.mRp, attacker, defender);
		rewardVp = ExpressionEval(mExpressionDefWon.mVp, attacker, defender);
		rewardXp = ExpressionEval(mExpressionDefWon.mXp, attacker, defender);
	}
	
	public static void DefEvalLoss(PlayerGameInfo attacker, PlayerGameInfo defender,
	                           out int lossRp, out int lossVp, out int lossXp) {
		
		lossRp = ExpressionEval(mExpressionDefLost.mRp, attacker, defender);
		lossVp = ExpressionEval(mExpressionDefLost.mVp, attacker, defender);
		lossXp = ExpressionEval(mExpressionDefLost.mXp, attacker, defender);
	}

	public static int UnitDestroyedEvalVp(CfgUnitInfo.Attr unitInfoAttr) {
		// The bonus formula gets a single parameter, unitCost.
		mExpressionBonusUnitDestroyed.Parameters["unitCost"] = unitInfoAttr.mUnitCost;
		return Convert.ToInt32(mExpressionBonusUnitDestroyed.Evaluate());
	}

	private static int ExpressionEval(Expression ex, PlayerGameInfo attacker, PlayerGameInfo defender) {

		int atkRp = attacker.info.rep;
		// A reputation of zero or below is passed as 1, so a rep of -5 or 0 reaches the formula as
		// 1.
		if(0 >= atkRp) {
			atkRp = 1;
		}

		int defRp = defender.info.rep;
		if(0 >= defRp) {
			defRp = 1;
		}
		
		ex.Parameters["atkRp"] = atkRp;
		ex.Parameters["atkVp"] = attacker.vp;
		ex.Parameters["defRp"] = defRp;
		ex.Parameters["defVp"] = defender.vp;
		// A fractional double result is rounded to the nearest integer, with halves going to the
		// even one: 2.5 becomes 2 and 3.5 becomes 4.
		return Convert.ToInt32(ex.Evaluate());
	}	
}

/// <summary>
/// Parsed rp, vp and xp formulas for one outcome, built from an Attr of formula strings.
/// </summary>
public class RewardExp {
	public Expression mRp;
	public Expression mVp;
	public Expression mXp;

	public RewardExp(RewardExpression.Attr cfg) {
		mRp = new Expression(cfg.mRp);
		mVp = new Expression(cfg.mVp);
		mXp = new Expression(cfg.mXp);
	}
}
