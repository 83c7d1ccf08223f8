/*
 * Pairs a player's info with a vp count for reward evaluation, and provides a comparer that orders
 * players by reputation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct PlayerGameInfo {
	private PlayerInfo mInfo;
	private int mVp;

	public PlayerGameInfo (PlayerInfo info, int vp) {
		mInfo = info;
		mVp = vp;
	}

	public PlayerInfo info { get { return mInfo; } }

	public int vp { get { return mVp; } }

	public override int GetHashCode() {
		return base.GetHashCode();
	}
	public override bool Equals (object obj) {
		return base.Equals (obj);
	}
	public static bool operator ==(PlayerGameInfo a, PlayerGameInfo b) {
		// Uses the struct's default Equals, which compares both fields.
		return a.Equals(b);
	}
	public static bool operator !=(PlayerGameInfo a, PlayerGameInfo b) {
		return a.Equals(b) == false;
	}
}

public class PlayerInfoComparerRep : IComparer<PlayerInfo> {

	public int Compare(PlayerInfo a, PlayerInfo b) {
		//have higher rep == better
		if(a.rep > b.rep)
			return -1;
		if(a.rep < b.rep)
			return 1;
		return 0;
	}
}
