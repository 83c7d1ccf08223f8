/*
 * Builds SmartFoxServer request payloads and reads their replies for account, layout, log,
 * opponent, leaderboard and bonus operations, with one nested static class per operation. Each
 * Wrap packs its arguments into a new SFSObject that the caller sends. Where a reply carries data,
 * Wrap also stores the caller's callback in that class's static field. The matching UnWrap reads
 * the reply fields, decompresses any ASCII JSON blobs through UnCompress, and passes the results
 * to the stored callback. Each class has a single callback slot, so Wrap must run before its reply
 * arrives, and a second Wrap before that reply replaces the first callback.
 */
using System;
using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

using UnityEngine;

public static class ExtWrapper
{
    /// <summary>
    /// Turns the SFSArray under sfsKey into one PlayerGameInfo per element, in the same order. An
    /// element whose accId equals NetworkMgr.ACC_ID_NONE becomes a default PlayerGameInfo instead
    /// of being dropped, so the result is always as long as the array: three entries with an empty
    /// middle one give [player, empty, player]. GameInfoGet calls it with "opponents", and both
    /// opponent requests call it with "opponentList".
    /// </summary>
    private static PlayerGameInfo[] OpponentSfsArrayParse(SFSObject sfsObj, string sfsKey)
    {
        SFSArray sfsArr = (SFSArray)sfsObj.GetSFSArray(sfsKey);
        Debug.Log("OPPONENT GET! num:" + sfsArr.Size());

        List<PlayerGameInfo> dataList = new List<PlayerGameInfo>();
        for(int i = 0; i < sfsArr.Size(); ++i) {
            SFSObject dataObj = (SFSObject)sfsArr.GetSFSObject(i);
            int accId = dataObj.GetInt("accId");
            // Name, exp, rep and vp are read only for real accounts; a placeholder slot skips
            // those fields entirely.
            if(accId != NetworkMgr.ACC_ID_NONE) {
                string playerName = dataObj.GetUtfString("playerName");
                int exp = dataObj.GetInt("exp");
                int rep = dataObj.GetInt("rep");
                int vp = dataObj.GetInt("vp");

                var player = new PlayerGameInfo(new PlayerInfo(accId, playerName, exp, rep), vp);
                dataList.Add(player);
            } else {
                dataList.Add(new PlayerGameInfo());
            }
        }

        return dataList.ToArray();
    }
    /// <summary>
    /// Decompresses a blob packed the way the Wrap methods pack theirs, then decodes it as ASCII
    /// text. Uncompress acts on the ByteArray itself, so afterwards the passed object holds the
    /// inflated bytes, and the second size log shows the larger length. Any exception thrown while
    /// decompressing or decoding is logged and yields null, which callers pass on unchanged.
    /// </summary>
    private static string UnCompress(ByteArray data)
    {
        Debug.Log("\nCOMP SZ:" + data.Length);
        string resultInString = null;
        try {
            data.Uncompress();
            Debug.Log("UNCOMP SZ:" + data.Length);
            byte[] outTempBytes = data.Bytes;
            // ASCII decoding mirrors the ASCII encoding used by every Wrap here; any byte above
            // 127 comes out as '?'.
            resultInString = System.Text.Encoding.ASCII.GetString(outTempBytes);
            Debug.Log("Result:" + resultInString);
        } catch(Exception e) {
            Debug.LogError("COMPRESSION EXCEPTION: " + e.Message);
        }
        return resultInString;
    }

    public static class AccountCreate
    {
        /// <summary>
        /// Kept between Wrap and the reply. It is not cleared after use, so every later
        /// AccountCreate reply calls it again until the next Wrap replaces it.
        /// </summary>
        private static Action<int, int, int, string> mOnUnWrap;
        /// <summary>
        /// Sends signInId and playerName as UTF strings. The reply's accId, startRp, startVp and
        /// rewardCfg reach the callback in that order.
        /// </summary>
        public static SFSObject Wrap(string signInId, string playerName, Action<int, int, int, string> OnDoneCb)
        {
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutUtfString("signInId", signInId);
            sfsObj.PutUtfString("playerName", playerName);

            mOnUnWrap = OnDoneCb;

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("ACCOUNT CREATED!");

            int accId = sfsObj.GetInt("accId");
            int startRp = sfsObj.GetInt("startRp");
            int startVp = sfsObj.GetInt("startVp");
            string rewardCfg = sfsObj.GetUtfString("rewardCfg");

            // Because of the null check, a reply that arrives before any Wrap is only logged
            // instead of throwing.
            if(mOnUnWrap != null)
                mOnUnWrap(accId, startRp, startVp, rewardCfg);
        }
    }
    public static class DefenseLayoutSave
    {
        /// <summary>
        /// Encodes the JSON as ASCII, compresses it and sends it under "data". Encoding.ASCII turns
        /// any non-ASCII character into '?' before compression, so only plain ASCII text survives
        /// the round trip through UnCompress.
        /// </summary>
        public static SFSObject Wrap(string jsonLayout)
        {
            SFSObject sfsObj = new SFSObject();

            var data = new ByteArray(System.Text.Encoding.ASCII.GetBytes(jsonLayout));
            data.Compress();

            sfsObj.PutByteArray("data", data);

            return sfsObj;
        }
        /// <summary>
        /// The save reply carries nothing this code reads, so it is only logged.
        /// </summary>
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("LAYOUT SAVED!");
        }
    }
    public static class GameInfoGet
    {
        /// <summary>
        /// Cleared right after the callback runs, so a repeated reply without a new Wrap is
        /// ignored.
        /// </summary>
        private static NetworkMgr.GameInfoGetHandler mOnUnWrap;
        /// <summary>
        /// The request carries no fields; only the callback is recorded.
        /// </summary>
        public static SFSObject Wrap(NetworkMgr.GameInfoGetHandler OnUnWrapCb)
        {
            mOnUnWrap = OnUnWrapCb;
            SFSObject sfsObj = new SFSObject();

            return sfsObj;
        }
        /// <summary>
        /// Reads six compressed blobs, four plain fields and the opponent list. It hands them to
        /// the callback in the order layout, layoutDeco, deployInfoOff, deployInfoDef,
        /// deployInfoDeco, upgradeInfo, vp, collectedVpDate, opponents, rewardCfg, scanCost.
        /// </summary>
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("GAME INFO GET!");

            //get defenseLayout
            ByteArray layoutData = sfsObj.GetByteArray("layout");
            ByteArray layoutDecoData = sfsObj.GetByteArray("layoutDeco");

            //get deployInfo
            ByteArray deployInfoOffData = sfsObj.GetByteArray("deployInfoOff");
            ByteArray deployInfoDefData = sfsObj.GetByteArray("deployInfoDef");
            ByteArray deployInfoDecoData = sfsObj.GetByteArray("deployInfoDeco");

            //get upgradeInfo
            ByteArray upgradeData = sfsObj.GetByteArray("upgradeInfo");

            //others
            int vp = sfsObj.GetInt("vp");
            string collectedVpDate = sfsObj.GetUtfString("collectedVpDate");
            string rewardCfg = sfsObj.GetUtfString("rewardCfg");
            int scanCost = sfsObj.GetInt("scanCost");

            Debug.Log("REWARD CFG:" + rewardCfg);
            Debug.Log("SCAN COST:" + scanCost);

            //unserialize data
            var layout = UnCompress(layoutData);
            var layoutDeco = UnCompress(layoutDecoData);
            var deployInfoOff = UnCompress(deployInfoOffData);
            var deployInfoDef = UnCompress(deployInfoDefData);
            var deployInfoDeco = UnCompress(deployInfoDecoData);
            var upgradeInfo = UnCompress(upgradeData);

            //opponent list
            PlayerGameInfo[] opponents = OpponentSfsArrayParse(sfsObj, "opponents");

            if(mOnUnWrap != null) {
                mOnUnWrap(layout, layoutDeco, deployInfoOff, deployInfoDef, deployInfoDeco, upgradeInfo, vp, collectedVpDate, opponents, rewardCfg, scanCost);
                mOnUnWrap = null;
            }

        }
    }
    public static class UpgradeInfoSet
    {
        /// <summary>
        /// Packs the JSON the same way as DefenseLayoutSave: ASCII, compressed, under "data". The
        /// uncompressed JSON is logged first.
        /// </summary>
        public static SFSObject Wrap(string json)
        {
            Debug.Log("UPGRADE SAVING:" + json);
            SFSObject sfsObj = new SFSObject();

            var data = new ByteArray(System.Text.Encoding.ASCII.GetBytes(json));
            data.Compress();

            sfsObj.PutByteArray("data", data);

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("UPGRADE INFO SAVED!");
        }
    }
    public static class UnitDeployInfoSet
    {
        /// <summary>
        /// Same ASCII-then-compress packing under "data". The log line fires before the payload is
        /// built.
        /// </summary>
        public static SFSObject Wrap(string json)
        {
            Debug.Log("DEPLOYINFO SET!");
            SFSObject sfsObj = new SFSObject();

            var data = new ByteArray(System.Text.Encoding.ASCII.GetBytes(json));
            data.Compress();

            sfsObj.PutByteArray("data", data);

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("DEPLOYINFO SAVED!");
        }
    }
    public static class VictoryPtsSet
    {
        /// <summary>
        /// Sends vp as a plain int under "vp", with no compression.
        /// </summary>
        public static SFSObject Wrap(int vp)
        {
            Debug.Log("VP SET:" + vp);
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutInt("vp", vp);

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("VP SET DONE");
        }
    }
    public static class ExperiencePtsSet
    {
        /// <summary>
        /// Sends exp as a plain int under "exp"; the reply is only logged.
        /// </summary>
        public static SFSObject Wrap(int exp)
        {
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutInt("exp", exp);

            Debug.Log("EX SET:" + exp);

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("EXP SET DONE");
        }
    }

    public static class ReputationPtsSet
    {
        /// <summary>
        /// Sends rep as a plain int under "rep"; the reply is only logged.
        /// </summary>
        public static SFSObject Wrap(int rep)
        {
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutInt("rep", rep);
            Debug.Log("RP SET" + rep);
            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("REP SET DONE");
        }
    }
    public static class VictoryPtsCollectedDateSet
    {
        /// <summary>
        /// The string is sent exactly as given under "dateCollected". GameInfoGet reads its date
        /// back under the different key "collectedVpDate".
        /// </summary>
        public static SFSObject Wrap(string date)
        {
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutUtfString("dateCollected", date);
            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("DATE VP COLLECT SET");
        }
    }
    public static class ShieldReset
    {
        /// <summary>
        /// The request is an empty SFSObject, and the reply is only logged.
        /// </summary>
        public static SFSObject Wrap()
        {
            Debug.Log("SHIELD RESET");
            SFSObject sfsObj = new SFSObject();
            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("SHIELD RESET RESPONSE");
        }
    }
    public static class DefenseLogGet
    {
        /// <summary>
        /// Not cleared after use, so a later defense log reply calls the same callback again unless
        /// Wrap has replaced it.
        /// </summary>
        private static Action<DefenseLog[]> mOnUnWrap;
        public static SFSObject Wrap(Action<DefenseLog[]> OnDone)
        {
            mOnUnWrap = OnDone;
            return new SFSObject();
        }
        /// <summary>
        /// Each element of "defLog" is a compressed ByteArray holding one log as JSON. It is run
        /// through UnCompress and DefenseLog.JsonDeserialize into the slot with the same index, so
        /// a five-element array yields a DefenseLog[5] in server order.
        /// </summary>
        public static void UnWrap(SFSObject sfsObj)
        {
            var sfsArr = (SFSArray)sfsObj.GetSFSArray("defLog");
            Debug.Log("DEFENSE LOG GET:" + sfsArr.Size());
            var res = new DefenseLog[sfsArr.Size()];
            for(int i = 0; i < sfsArr.Size(); ++i) {
                ByteArray data = sfsArr.GetByteArray(i);
                string jsonStr = UnCompress(data);
                res[i] = DefenseLog.JsonDeserialize(jsonStr);
            }

            if(mOnUnWrap != null)
                mOnUnWrap(res);
        }
    }
    public static class DefenseLogUpdate
    {
        /// <summary>
        /// Writes one log entry for slot slotIdx. The JSON is ASCII-encoded and compressed like the
        /// other save requests, and the slot index travels beside it as a plain int.
        /// </summary>
        public static SFSObject Wrap(int slotIdx, string json)
        {
            SFSObject sfsObj = new SFSObject();

            ByteArray data = new ByteArray(System.Text.Encoding.ASCII.GetBytes(json));
            data.Compress();

            sfsObj.PutInt("slotIdx", slotIdx);
            sfsObj.PutByteArray("data", data);

            Debug.Log("MY DEF LOG UPDATE:" + slotIdx);
            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("MY DEF LOG UPDATED!");
        }
    }
    public static class DefenseLogClear
    {
        /// <summary>
        /// The request is empty; both directions are only logged.
        /// </summary>
        public static SFSObject Wrap()
        {
            Debug.Log("DEFENSE LOG CLEARING");
            return new SFSObject();
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("DEFENSE LOG CLEAR DONE");
        }
    }
    public static class OpponentGet
    {
        private static Action<PlayerGameInfo[]> mOnUnWrap;
        /// <summary>
        /// Asks for numberOfOpp opponents. The reply list is parsed from "opponentList" and handed
        /// to the callback, which is then cleared.
        /// </summary>
        public static SFSObject Wrap(int numberOfOpp, Action<PlayerGameInfo[]> OnUnWrapCb)
        {
            Debug.Log("OPPONENT GET");
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutInt("numberOfOpp", numberOfOpp);
            mOnUnWrap = OnUnWrapCb;

            return sfsObj;
        }
        /// <summary>
        /// Always returns null; the parsed opponents reach callers only through the stored
        /// callback.
        /// </summary>
        public static PlayerInfo[] UnWrap(SFSObject sfsObj)
        {
            Debug.Log("OPPONENT GET DONE");
            var dataList = OpponentSfsArrayParse(sfsObj, "opponentList");
            if(mOnUnWrap != null) {
                mOnUnWrap(dataList);
                mOnUnWrap = null;
            }

            return null;
        }
    }
    public static class OpponentGetDebug
    {
        private static Action<PlayerGameInfo[]> mOnUnWrap;
        /// <summary>
        /// Names the wanted accounts by id instead of asking for a count. The reply has the same
        /// shape as OpponentGet's, so it goes through the same parser and the same "opponentList"
        /// key.
        /// </summary>
        public static SFSObject Wrap(int[] accIds, Action<PlayerGameInfo[]> OnUnWrapCb)
        {
            Debug.Log("OPPONENT DEBUG GET");
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutIntArray("accIds", accIds);
            mOnUnWrap = OnUnWrapCb;

            return sfsObj;
        }
        /// <summary>
        /// Like OpponentGet.UnWrap, returns null and reports only through the callback.
        /// </summary>
        public static PlayerInfo[] UnWrap(SFSObject sfsObj)
        {
            Debug.Log("OPPONENT DEBUG GET DONE");
            var dataList = OpponentSfsArrayParse(sfsObj, "opponentList");

            if(mOnUnWrap != null) {
                mOnUnWrap(dataList);
                mOnUnWrap = null;
            }

            return null;
        }
    }
    public static class OpponentLayoutInfoGet
    {
        private static NetworkMgr.OppInfoGetHandler mOnUnWrap;
        /// <summary>
        /// Asks for one account's stored data by accId. The reply is read like GameInfoGet's, but
        /// it has no vp, date, rewardCfg, scanCost or opponent list.
        /// </summary>
        public static SFSObject Wrap(int accountId, NetworkMgr.OppInfoGetHandler OnUnWrapCb)
        {
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutInt("accId", accountId);
            mOnUnWrap = OnUnWrapCb;

            return sfsObj;
        }
        /// <summary>
        /// Delivers the six decompressed blobs in the same order GameInfoGet uses for its first six
        /// arguments; a blob that fails to decompress is passed as null.
        /// </summary>
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("OPP LAYOUT INFO GET!");

            //get defenseLayout
            ByteArray layoutData = sfsObj.GetByteArray("layout");
            ByteArray layoutDecoData = sfsObj.GetByteArray("layoutDeco");

            //get deployInfo
            ByteArray deployInfoOffData = sfsObj.GetByteArray("deployInfoOff");
            ByteArray deployInfoDefData = sfsObj.GetByteArray("deployInfoDef");
            ByteArray deployInfoDecoData = sfsObj.GetByteArray("deployInfoDeco");

            //get upgradeInfo
            ByteArray upgradeData = sfsObj.GetByteArray("upgradeInfo");

            //unserialize data
            var layout = UnCompress(layoutData);
            var layoutDeco = UnCompress(layoutDecoData);
            var deployInfoOff = UnCompress(deployInfoOffData);
            var deployInfoDef = UnCompress(deployInfoDefData);
            var deployInfoDeco = UnCompress(deployInfoDecoData);
            var upgradeInfo = UnCompress(upgradeData);

            if(mOnUnWrap != null) {
                mOnUnWrap(layout, layoutDeco, deployInfoOff, deployInfoDef, deployInfoDeco, upgradeInfo);
                mOnUnWrap = null;
            }

        }
    }
    public static class OpponentVpRepUpdate
    {
        /// <summary>
        /// Sends accId, vpUpdate, rpUpdate, xpUpdate and vpCap as plain ints. rpUpdate goes out
        /// under the key "repUpdate".
        /// </summary>
        public static SFSObject Wrap(int accId, int vpUpdate, int rpUpdate, int xpUpdate, int vpCap)
        {
            Debug.Log(accId + " OPP UPDATE VP:" + vpUpdate + " RP:" + rpUpdate + " XP:" + xpUpdate);
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutInt("accId", accId);
            sfsObj.PutInt("vpUpdate", vpUpdate);
            sfsObj.PutInt("repUpdate", rpUpdate);
            sfsObj.PutInt("xpUpdate", xpUpdate);
            sfsObj.PutInt("vpCap", vpCap);

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("OPP VP REP UPDATED!");
        }
    }
    public static class OpponentDefenseLogUpdate
    {
        /// <summary>
        /// Targets another account's log by accId instead of a slot index; the JSON is
        /// ASCII-encoded and compressed as in DefenseLogUpdate.
        /// </summary>
        public static SFSObject Wrap(int accId, string json)
        {
            SFSObject sfsObj = new SFSObject();

            ByteArray data = new ByteArray(System.Text.Encoding.ASCII.GetBytes(json));
            data.Compress();

            sfsObj.PutInt("accId", accId);
            sfsObj.PutByteArray("data", data);

            Debug.Log("OPP DEF LOG UPDATE:" + accId);
            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("OPP DEF LOG UPDATED!");
        }
    }

    public static class OpponentIsOnline
    {
        private static Action<bool> mOnUnWrap;
        /// <summary>
        /// Sends only accId. The reply's single "isOnline" flag reaches the callback once, and then
        /// the slot is cleared.
        /// </summary>
        public static SFSObject Wrap(int accId, Action<bool> OnDoneCb)
        {
            Debug.Log("OPP IS ONLINE GET");
            SFSObject sfsObj = new SFSObject();
            sfsObj.PutInt("accId", accId);
            mOnUnWrap = OnDoneCb;

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            bool isOnline = sfsObj.GetBool("isOnline");
            Debug.Log("OPP IS ONLINE ? " + isOnline.ToString());

            if(mOnUnWrap != null) {
                mOnUnWrap(isOnline);
                mOnUnWrap = null;
            }
        }
    }
    public static class LeaderboardGet
    {
        private static Action<PlayerInfo[]> mOnUnWrap;
        /// <summary>
        /// The request is empty; the reply's "playerList" becomes PlayerInfo entries in server
        /// order.
        /// </summary>
        public static SFSObject Wrap(Action<PlayerInfo[]> OnDoneCb)
        {
            Debug.Log("LEADERBOARD GET");
            SFSObject sfsObj = new SFSObject();
            mOnUnWrap = OnDoneCb;

            return sfsObj;
        }
        /// <summary>
        /// Reads the keys accId, exp, playerName and rep for each entry. Unlike
        /// OpponentSfsArrayParse, there is no ACC_ID_NONE check, so every entry becomes a
        /// PlayerInfo.
        /// </summary>
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("LEADERBOARD GOTTEN");
            SFSArray sfsArr = (SFSArray)sfsObj.GetSFSArray("playerList");
            Debug.Log("LEADERS GET! num:" + sfsArr.Size());

            var dataList = new List<PlayerInfo>();
            for(int i = 0; i < sfsArr.Size(); ++i) {
                SFSObject dataObj = (SFSObject)sfsArr.GetSFSObject(i);
                int accId = dataObj.GetInt("accId");
                int exp = dataObj.GetInt("exp");
                string playerName = dataObj.GetUtfString("playerName");
                int reputation = dataObj.GetInt("rep");

                dataList.Add(new PlayerInfo(accId, playerName, exp, reputation));
            }

            if(mOnUnWrap != null) {
                mOnUnWrap(dataList.ToArray());
                mOnUnWrap = null;
            }
        }
    }
    public static class LeaderboardFriendsGet
    {
        private static Action<PlayerInfo[], string[]> mOnUnWrap;
        /// <summary>
        /// Copies each social id, in order, into an SFSArray of UTF strings under "socialId". An
        /// empty input array still sends an empty SFSArray.
        /// </summary>
        public static SFSObject Wrap(string[] socialIds, Action<PlayerInfo[], string[]> OnDoneCb)
        {
            Debug.Log("FRIENDS GET");
            SFSObject sfsObj = new SFSObject();
            SFSArray arr = new SFSArray();
            for(int i = 0; i < socialIds.Length; ++i) {
                arr.AddUtfString(socialIds[i]);
            }
            sfsObj.PutSFSArray("socialId", arr);
            mOnUnWrap = OnDoneCb;

            return sfsObj;
        }
        /// <summary>
        /// Friend entries use the keys account_id, experience, player_name, reputation and email,
        /// which differ from LeaderboardGet's. The two lists are filled in step, so index i of the
        /// string array belongs to index i of the PlayerInfo array, and both go to the callback
        /// together.
        /// </summary>
        public static void UnWrap(SFSObject sfsObj)
        {

            SFSArray sfsArr = (SFSArray)sfsObj.GetSFSArray("friendList");
            Debug.Log("FRIENDS GOTTEN! num:" + sfsArr.Size());
            var dataList = new List<PlayerInfo>();
            var emailList = new List<string>();
            for(int i = 0; i < sfsArr.Size(); ++i) {
                SFSObject dataObj = (SFSObject)sfsArr.GetSFSObject(i);
                int accId = dataObj.GetInt("account_id");
                int exp = dataObj.GetInt("experience");
                string playerName = dataObj.GetUtfString("player_name");
                int reputation = dataObj.GetInt("reputation");
                string email = dataObj.GetUtfString("email");

                dataList.Add(new PlayerInfo(accId, playerName, exp, reputation));
                emailList.Add(email);
            }

            Debug.Log("IDS:" + emailList.Count);

            if(mOnUnWrap != null) {
                mOnUnWrap(dataList.ToArray(), emailList.ToArray());
                mOnUnWrap = null;
            }
        }
    }
    public static class IsBonusAvailable
    {
        /// <summary>
        /// Not cleared after the callback runs, so every later reply keeps calling it.
        /// </summary>
        private static Action<bool, bool> mOnUnWrap;
        public static SFSObject Wrap(Action<bool, bool> OnDoneCb)
        {
            Debug.Log("IS BONUS AVAILABLE");
            SFSObject sfsObj = new SFSObject();
            mOnUnWrap = OnDoneCb;

            return sfsObj;
        }
        /// <summary>
        /// Passes posterAvailable first and tvcAvailable second, matching the callback's two bool
        /// parameters.
        /// </summary>
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("IS BONUS AVAILABLE RESPONSE");
            bool poster = sfsObj.GetBool("posterAvailable");
            bool tvc = sfsObj.GetBool("tvcAvailable");

            Debug.Log("POSTER AVAIL:" + poster + " TVC:" + tvc);

            if(mOnUnWrap != null) {
                mOnUnWrap(poster, tvc);
            }
        }
    }
    public static class BonusCollectedSetPoster
    {
        /// <summary>
        /// The request is empty, and the reply is only logged, so success is not reported back to
        /// the caller here.
        /// </summary>
        public static SFSObject Wrap()
        {
            Debug.Log("BONUS COLLECTED POSTER SET");
            SFSObject sfsObj = new SFSObject();

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("BONUS COLLECTED POSTER RESPONSE");
        }
    }
    public static class BonusCollectedSetTVC
    {
        /// <summary>
        /// Same empty request and log-only reply as BonusCollectedSetPoster.
        /// </summary>
        public static SFSObject Wrap()
        {
            Debug.Log("BONUS COLLECTED TVC SET");
            SFSObject sfsObj = new SFSObject();

            return sfsObj;
        }
        public static void UnWrap(SFSObject sfsObj)
        {
            Debug.Log("BONUS COLLECTED TVC RESPONSE");
        }
    }
}
