/*
 * Empty implementation of every NetworkMgr abstract member: no server is contacted and no callback
 * is ever invoked. Any NetworkMgr coroutine that waits on a callback, such as account creation or
 * game info loading, therefore never leaves its wait loop while this class is in use. Instance
 * builds NetworkMgrSfs, so this class is used only when attached to a GameObject by other means.
 */
using System;


public class NetworkMgrDummy : NetworkMgr {

    public NetworkMgrDummy() { }

    /// <summary>
    /// Sets up nothing, so mSignInId and the other client settings keep their defaults.
    /// </summary>
    protected override void OnAwake() { }

    public override void DefenseLayoutSave(string json) { }

    public override void DefenseLogClear() { }

    public override void DefenseLogUpdate(int slotIdx, string jsonLog) { }

    /// <summary>
    /// onDoneCb is never called, so the defense log coroutine in NetworkMgr keeps waiting.
    /// </summary>
    public override void DefenseLogGet(Action<DefenseLog[]> onDoneCb) { }

    public override void Connect(string signInId) { }

    public override void Disconnect() { }

    public override void ExperiencePtsSet(int exp) { }

    public override void GameInfoInit(GameInfoGetHandler OnLoadCb) { }

    public override void LeaderboardFriendsGet(string[] socialIds, Action<PlayerInfo[], string[]> OnDoneCb) { }

    public override void LeaderboardGet(Action<PlayerInfo[]> OnDoneCb) { }

    public override void Login() { }

    public override void OpponentDefenseLogUpdate(int accId, string jsonLog) { }

    /// <summary>
    /// onDoneCb is never called, so the online check coroutine never reaches its layout request or
    /// its notice.
    /// </summary>
    public override void OpponentIsOnline(int accId, Action<bool> onDoneCb) { }

    public override void OnOpponentLayoutInfoGet(int accId) { }

    public override void OpponentListGet(int numOpp, Action<PlayerGameInfo[]> OnDoneCb) { }

    public override void OpponentListGetDebug(int[] accIds, Action<PlayerGameInfo[]> OnDoneCb) { }

    public override void OpponentVictoryReputationUpdate(int accId, int vpUpdate, int rpUpdate, int xpUpdate, int vpCap) { }

    public override void PlayerInfosGet(int[] accIds, Action<PlayerGameInfo[]> OnDoneCb) { }

    public override void ReputationPtsSet(int rep) { }

    public override void ShieldReset() { }

    public override void UnitDeployInfoSetAtk(string json) { }

    public override void UnitDeployInfoSetDef(string json) { }

    public override void UpgradeInfoSave(string json) { }

    public override void VictoryPtsCollectedDateSet(string date) { }

    public override void VictoryPtsSet(int vp) { }

    /// <summary>
    /// OnDoneCb is never called, so mAccountId stays ACC_ID_NONE and myAccountExists stays false.
    /// </summary>
    protected override void PlayerAccountCreate(string playerName, Action<int, int, int, string> OnDoneCb) { }

    public override void IsBonusAvailable(Action<bool, bool> OnDoneCb) { }

    public override void BonusCollectedSetPoster() { }
    public override void BonusCollectedSetTVC() { }

    public override void DecoLayoutSave(string json) { }

    public override void DecoDeployInfoSet(string json) { }
}
