using UnityEngine;

//provides places that'd need our player game info, storing in data to pass to m
public class HUDPlayerInfoMineAssign : MonoBehaviour {
	public HUDPlayerInfoMineAssign() {}

	/// <summary>
	/// Needs HUDPlayerInfo on the same object and GlobalDataGame's local player info filled before
	/// this Awake runs.
	/// </summary>
	void Awake() {
		HUDPlayerInfo hud = GetComponent<HUDPlayerInfo>();
		PlayerGameInfo playerGameInfoMine = GlobalDataGame.Instance.playerGameInfoMine;
		PlayerInfo playerInfoMine = playerGameInfoMine.info;

		hud.Init(playerInfoMine.name, playerInfoMine.level, playerInfoMine.rep, playerGameInfoMine.vp, playerInfoMine.expCur);
		
	}

}
