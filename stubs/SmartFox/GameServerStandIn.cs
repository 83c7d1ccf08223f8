// Stand-in for the game's SmartFoxServer 2X server and its zone extension (zone "OneForce"): in-process, no network.
// Accounts live in memory, seeded from stubs/SmartFox/seed.json (setting SFS_SEED = another path); every extension
// command that NetworkMgrSfs sends is answered from, and written to, that stored state, in the keys ExtWrapper reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace SmartFoxStandIn
{
	public delegate void EventSink(string type, params object[] keyValues);

	public class GameServerStandIn
	{
		const int LEADERBOARD_MAX = 50;
		const int EXP_MAX = 4500;
		const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

		//---------------------------------------------------------------------------
		public class Account
		{
			public int accId;
			public string signInId;
			public string playerName;
			public int exp;
			public int rep;
			public int vp;
			public string collectedVpDate = "";
			// saved JSON, null until the player saves one
			public string layout, layoutDeco, deployInfoOff, deployInfoDef, deployInfoDeco, upgradeInfo;
			// the last match-making list; -1 marks a slot emptied by a won attack
			public List<int> opponents = new List<int>();
			public List<string> defLogs = new List<string>();
			public bool posterCollected, tvcCollected;
			public DateTime shieldEndUtc = DateTime.MinValue;
		}

		public class Session
		{
			internal EventSink send;
			internal bool crypto;
			internal SFSUser user;
			internal Account account;
		}

		//---------------------------------------------------------------------------
		static GameServerStandIn mInstance;
		static readonly object mLock = new object();

		public static GameServerStandIn Instance
		{
			get
			{
				lock (mLock)
				{
					if (mInstance == null)
						mInstance = new GameServerStandIn(File.ReadAllText(SeedPathGet()));
					return mInstance;
				}
			}
		}

		readonly List<Session> mSessions = new List<Session>();
		readonly List<Account> mAccounts = new List<Account>();
		readonly Dictionary<string, Func<Session, ISFSObject, SFSObject>> mCmds;

		string mZone;
		string mServerStatus;
		int mStartRp, mStartVp, mScanCost;
		double mShieldHours;
		string mRewardCfg;

		public GameServerStandIn(string seedJson)
		{
			SeedLoad(seedJson);
			mCmds = new Dictionary<string, Func<Session, ISFSObject, SFSObject>>
			{
				{ "MACC", AccountCreate },
				{ "MGIG", GameInfoGet },
				{ "MLS", (s, p) => { s.account.layout = Unpack(p); return new SFSObject(); } },
				{ "MDLS", (s, p) => { s.account.layoutDeco = Unpack(p); return new SFSObject(); } },
				{ "MUIS", (s, p) => { s.account.upgradeInfo = Unpack(p); return new SFSObject(); } },
				{ "MDISO", (s, p) => { s.account.deployInfoOff = Unpack(p); return new SFSObject(); } },
				{ "MDISF", (s, p) => { s.account.deployInfoDef = Unpack(p); return new SFSObject(); } },
				{ "MDECOISF", (s, p) => { s.account.deployInfoDeco = Unpack(p); return new SFSObject(); } },
				{ "MVPS", (s, p) => { s.account.vp = Math.Max(0, p.GetInt("vp")); return new SFSObject(); } },
				{ "MREPS", (s, p) => { s.account.rep = Math.Max(0, p.GetInt("rep")); return new SFSObject(); } },
				{ "MEXPS", (s, p) => { s.account.exp = Math.Clamp(p.GetInt("exp"), 0, EXP_MAX); return new SFSObject(); } },
				{ "MVPCDS", (s, p) => { s.account.collectedVpDate = p.GetUtfString("dateCollected") ?? ""; return new SFSObject(); } },
				{ "MSR", (s, p) => { s.account.shieldEndUtc = DateTime.MinValue; return new SFSObject(); } },
				{ "MDLG", DefenseLogGet },
				{ "MDLU", DefenseLogUpdate },
				{ "MDLC", (s, p) => { s.account.defLogs.Clear(); return new SFSObject(); } },
				{ "OLIG", OpponentLayoutInfoGet },
				{ "OG", OpponentGet },
				{ "OGD", OpponentGetById },
				{ "OIO", OpponentIsOnline },
				{ "OVRPU", OpponentVpRepUpdate },
				{ "ODLU", OpponentDefenseLogUpdate },
				{ "LBG", LeaderboardGet },
				{ "MFLG", LeaderboardFriendsGet },
				{ "BIA", BonusAvailableGet },
				{ "BCPS", (s, p) => { s.account.posterCollected = true; return new SFSObject(); } },
				{ "BCTVCS", (s, p) => { s.account.tvcCollected = true; return new SFSObject(); } },
				{ "KAB", (s, p) => null },
			};
		}

		//---------------------------------------------------------------------------
		// the server operator's console: a fresh server from the seed, an admin message to every
		// session, a dropped network, the status that logins get (maintenance)
		//---------------------------------------------------------------------------
		public static void Reset()
		{
			lock (mLock)
				mInstance = null;
		}

		public void AdminMessageSend(string message)
		{
			lock (mLock)
				foreach (Session s in mSessions.ToArray())
					s.send(SFSEvent.ADMIN_MESSAGE, "message", message);
		}

		public void ConnectionsDrop(string reason)
		{
			lock (mLock)
				foreach (Session s in mSessions.ToArray())
				{
					mSessions.Remove(s);
					s.send(SFSEvent.CONNECTION_LOST, "errorMessage", reason);
				}
		}

		public void ServerStatusSet(string status)
		{
			mServerStatus = status;
		}

		//---------------------------------------------------------------------------
		// connection, crypto, login
		//---------------------------------------------------------------------------
		public Session Connect(EventSink send)
		{
			lock (mLock)
			{
				var s = new Session { send = send };
				mSessions.Add(s);
				return s;
			}
		}

		public void Disconnect(Session s)
		{
			lock (mLock)
				mSessions.Remove(s);
		}

		public bool CryptoInit(Session s)
		{
			lock (mLock)
			{
				s.crypto = mSessions.Contains(s);
				return s.crypto;
			}
		}

		/// <summary>
		/// The user name is the player's sign-in id. The reply's data carries serverStatus and accId, which is -1 for
		/// an id with no account yet (the client then sends MACC). A second login of the same account logs the older
		/// session out.
		/// </summary>
		public void Login(Session s, string signInId, string zone)
		{
			lock (mLock)
			{
				if (!mSessions.Contains(s) || !s.crypto)
				{
					s.send(SFSEvent.LOGIN_ERROR, "errorMessage", "Login before the encryption was set up", "errorCode", (short)1);
					return;
				}
				if (zone != mZone)
				{
					s.send(SFSEvent.LOGIN_ERROR, "errorMessage", "Zone " + zone + " does not exist", "errorCode", (short)2);
					return;
				}
				if (string.IsNullOrEmpty(signInId))
				{
					s.send(SFSEvent.LOGIN_ERROR, "errorMessage", "No sign-in id given", "errorCode", (short)3);
					return;
				}
				if (s.user != null)
				{
					s.send(SFSEvent.LOGIN_ERROR, "errorMessage", "Already logged in", "errorCode", (short)4);
					return;
				}

				foreach (var other in mSessions.Where(o => o != s && o.user != null && o.user.Name == signInId).ToList())
				{
					mSessions.Remove(other);
					other.send(SFSEvent.LOGOUT);
				}

				s.user = new SFSUser(signInId);
				s.account = AccountGet(signInId);

				var data = new SFSObject();
				data.PutUtfString("serverStatus", mServerStatus);
				data.PutInt("accId", s.account != null ? s.account.accId : -1);
				if (s.account != null)
				{
					data.PutUtfString("playerName", s.account.playerName);
					data.PutInt("exp", s.account.exp);
					data.PutInt("rep", s.account.rep);
				}
				s.send(SFSEvent.LOGIN, "user", s.user, "data", data);
			}
		}

		/// <summary>
		/// Runs one extension command for the session's account and queues its reply. Commands from a session that is
		/// not logged in, or (but MACC) has no account yet, are dropped, as the zone extension would refuse them.
		/// </summary>
		public void ExtensionRequest(Session s, string cmd, ISFSObject param)
		{
			lock (mLock)
			{
				Func<Session, ISFSObject, SFSObject> handler;
				if (!mSessions.Contains(s) || s.user == null || !mCmds.TryGetValue(cmd, out handler))
					return;
				if (s.account == null && cmd != "MACC")
					return;

				SFSObject reply = handler(s, param);
				if (reply != null)
					s.send(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", reply);
			}
		}

		//---------------------------------------------------------------------------
		// player
		//---------------------------------------------------------------------------
		SFSObject AccountCreate(Session s, ISFSObject p)
		{
			string signInId = p.GetUtfString("signInId");
			if (string.IsNullOrEmpty(signInId))
				signInId = s.user.Name;

			Account acc = AccountGet(signInId);
			if (acc == null)
			{
				acc = new Account
				{
					accId = mAccounts.Count == 0 ? 1 : mAccounts.Max(a => a.accId) + 1,
					signInId = signInId,
					playerName = p.GetUtfString("playerName") ?? signInId,
					exp = 0,
					rep = mStartRp,
					vp = mStartVp,
				};
				mAccounts.Add(acc);
			}
			if (signInId == s.user.Name)
				s.account = acc;

			var ret = new SFSObject();
			ret.PutInt("accId", acc.accId);
			ret.PutInt("startRp", mStartRp);
			ret.PutInt("startVp", mStartVp);
			ret.PutUtfString("rewardCfg", mRewardCfg);
			return ret;
		}

		SFSObject GameInfoGet(Session s, ISFSObject p)
		{
			Account acc = s.account;
			var ret = BlobsPut(new SFSObject(), acc);
			ret.PutInt("vp", acc.vp);
			ret.PutUtfString("collectedVpDate", acc.collectedVpDate);
			ret.PutUtfString("rewardCfg", mRewardCfg);
			ret.PutInt("scanCost", mScanCost);

			var opps = new SFSArray();
			foreach (int id in acc.opponents)
				opps.AddSFSObject(PlayerGameInfoGet(AccountGet(id)));
			ret.PutSFSArray("opponents", opps);
			return ret;
		}

		//---------------------------------------------------------------------------
		// defence logs
		//---------------------------------------------------------------------------
		SFSObject DefenseLogGet(Session s, ISFSObject p)
		{
			var arr = new SFSArray();
			foreach (string log in s.account.defLogs)
				arr.AddByteArray(Pack(log));
			var ret = new SFSObject();
			ret.PutSFSArray("defLog", arr);
			return ret;
		}

		SFSObject DefenseLogUpdate(Session s, ISFSObject p)
		{
			int idx = p.GetInt("slotIdx");
			string log = Unpack(p);
			if (log != null && idx >= 0 && idx < s.account.defLogs.Count)
				s.account.defLogs[idx] = log;
			return new SFSObject();
		}

		//---------------------------------------------------------------------------
		// opponents
		//---------------------------------------------------------------------------
		SFSObject OpponentLayoutInfoGet(Session s, ISFSObject p)
		{
			return BlobsPut(new SFSObject(), AccountGet(p.GetInt("accId")));
		}

		/// <summary>
		/// Match making: up to numberOfOpp other accounts that are neither shielded nor online, nearest in reputation
		/// first. The list is kept as the player's opponents (what MGIG returns).
		/// </summary>
		SFSObject OpponentGet(Session s, ISFSObject p)
		{
			Account me = s.account;
			DateTime now = DateTime.UtcNow;
			List<Account> found = mAccounts
				.Where(a => a != me && a.shieldEndUtc <= now && !IsOnline(a))
				.OrderBy(a => Math.Abs(a.rep - me.rep)).ThenBy(a => a.accId)
				.Take(Math.Max(0, p.GetInt("numberOfOpp"))).ToList();

			me.opponents = found.Select(a => a.accId).ToList();

			var arr = new SFSArray();
			foreach (var a in found)
				arr.AddSFSObject(PlayerGameInfoGet(a));
			var ret = new SFSObject();
			ret.PutSFSArray("opponentList", arr);
			return ret;
		}

		/// <summary>The named accounts in the order asked; an unknown id gives an accId -1 entry.</summary>
		SFSObject OpponentGetById(Session s, ISFSObject p)
		{
			var arr = new SFSArray();
			foreach (int id in p.GetIntArray("accIds") ?? new int[0])
				arr.AddSFSObject(PlayerGameInfoGet(AccountGet(id)));
			var ret = new SFSObject();
			ret.PutSFSArray("opponentList", arr);
			return ret;
		}

		SFSObject OpponentIsOnline(Session s, ISFSObject p)
		{
			var ret = new SFSObject();
			Account acc = AccountGet(p.GetInt("accId"));
			ret.PutBool("isOnline", acc != null && IsOnline(acc));
			return ret;
		}

		/// <summary>Adds the battle's deltas to the other account: vp kept within 0..vpCap, rep and exp as the client keeps them.</summary>
		SFSObject OpponentVpRepUpdate(Session s, ISFSObject p)
		{
			Account acc = AccountGet(p.GetInt("accId"));
			if (acc != null)
			{
				acc.vp = Math.Clamp(acc.vp + p.GetInt("vpUpdate"), 0, Math.Max(0, p.GetInt("vpCap")));
				acc.rep = Math.Max(0, acc.rep + p.GetInt("repUpdate"));
				acc.exp = Math.Clamp(acc.exp + p.GetInt("xpUpdate"), 0, EXP_MAX);
			}
			return new SFSObject();
		}

		/// <summary>
		/// Appends the log to the other account's defence logs. When that account lost (the log's mIsWin is false) it
		/// gets a shield from match making for the seed's shieldHours, and its slot in the attacker's opponent list is
		/// emptied (-1), as the client empties it.
		/// </summary>
		SFSObject OpponentDefenseLogUpdate(Session s, ISFSObject p)
		{
			Account acc = AccountGet(p.GetInt("accId"));
			string log = Unpack(p);
			if (acc != null && log != null)
			{
				acc.defLogs.Add(log);
				if (!LogIsWin(log))
				{
					acc.shieldEndUtc = DateTime.UtcNow.AddHours(mShieldHours);
					int idx = s.account.opponents.IndexOf(acc.accId);
					if (idx >= 0)
						s.account.opponents[idx] = -1;
				}
			}
			return new SFSObject();
		}

		//---------------------------------------------------------------------------
		// leaderboards
		//---------------------------------------------------------------------------
		SFSObject LeaderboardGet(Session s, ISFSObject p)
		{
			var arr = new SFSArray();
			foreach (var a in mAccounts.OrderByDescending(a => a.rep).ThenBy(a => a.accId).Take(LEADERBOARD_MAX))
			{
				var o = new SFSObject();
				o.PutInt("accId", a.accId);
				o.PutInt("exp", a.exp);
				o.PutUtfString("playerName", a.playerName);
				o.PutInt("rep", a.rep);
				arr.AddSFSObject(o);
			}
			var ret = new SFSObject();
			ret.PutSFSArray("playerList", arr);
			return ret;
		}

		/// <summary>Accounts whose sign-in id is among the given social ids, the player's own left out; "email" is that id.</summary>
		SFSObject LeaderboardFriendsGet(Session s, ISFSObject p)
		{
			var ids = new HashSet<string>();
			ISFSArray idArr = p.GetSFSArray("socialId");
			for (int i = 0; idArr != null && i < idArr.Size(); ++i)
				ids.Add(idArr.GetUtfString(i));

			var arr = new SFSArray();
			foreach (var a in mAccounts.Where(a => a != s.account && ids.Contains(a.signInId)))
			{
				var o = new SFSObject();
				o.PutInt("account_id", a.accId);
				o.PutInt("experience", a.exp);
				o.PutUtfString("player_name", a.playerName);
				o.PutInt("reputation", a.rep);
				o.PutUtfString("email", a.signInId);
				arr.AddSFSObject(o);
			}
			var ret = new SFSObject();
			ret.PutSFSArray("friendList", arr);
			return ret;
		}

		//---------------------------------------------------------------------------
		// bonus
		//---------------------------------------------------------------------------
		SFSObject BonusAvailableGet(Session s, ISFSObject p)
		{
			var ret = new SFSObject();
			ret.PutBool("posterAvailable", !s.account.posterCollected);
			ret.PutBool("tvcAvailable", !s.account.tvcCollected);
			return ret;
		}

		//---------------------------------------------------------------------------
		// helpers
		//---------------------------------------------------------------------------
		public Account AccountGet(int accId)
		{
			return mAccounts.FirstOrDefault(a => a.accId == accId);
		}

		public Account AccountGet(string signInId)
		{
			return mAccounts.FirstOrDefault(a => a.signInId == signInId);
		}

		bool IsOnline(Account acc)
		{
			return mSessions.Any(o => o.account == acc);
		}

		static SFSObject PlayerGameInfoGet(Account a)
		{
			var o = new SFSObject();
			o.PutInt("accId", a != null ? a.accId : -1);
			if (a != null)
			{
				o.PutUtfString("playerName", a.playerName);
				o.PutInt("exp", a.exp);
				o.PutInt("rep", a.rep);
				o.PutInt("vp", a.vp);
			}
			return o;
		}

		/// <summary>The six saved blobs, compressed; one never saved goes as an empty ByteArray, which the client reads as null.</summary>
		static SFSObject BlobsPut(SFSObject o, Account a)
		{
			o.PutByteArray("layout", Pack(a != null ? a.layout : null));
			o.PutByteArray("layoutDeco", Pack(a != null ? a.layoutDeco : null));
			o.PutByteArray("deployInfoOff", Pack(a != null ? a.deployInfoOff : null));
			o.PutByteArray("deployInfoDef", Pack(a != null ? a.deployInfoDef : null));
			o.PutByteArray("deployInfoDeco", Pack(a != null ? a.deployInfoDeco : null));
			o.PutByteArray("upgradeInfo", Pack(a != null ? a.upgradeInfo : null));
			return o;
		}

		static ByteArray Pack(string json)
		{
			if (json == null)
				return new ByteArray();
			var data = new ByteArray(Encoding.ASCII.GetBytes(json));
			data.Compress();
			return data;
		}

		/// <summary>The request's "data" blob as text, null when missing or not zlib.</summary>
		static string Unpack(ISFSObject p)
		{
			ByteArray data = p.GetByteArray("data");
			if (data == null)
				return null;
			try
			{
				data.Uncompress();
				return Encoding.ASCII.GetString(data.Bytes);
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		static bool LogIsWin(string log)
		{
			try
			{
				using (var doc = JsonDocument.Parse(log))
				{
					JsonElement win;
					return doc.RootElement.TryGetProperty("mIsWin", out win) && win.ValueKind == JsonValueKind.True;
				}
			}
			catch (JsonException)
			{
				return true;
			}
		}

		//---------------------------------------------------------------------------
		// seed
		//---------------------------------------------------------------------------
		/// <summary>
		/// SFS_SEED, else stubs/SmartFox/seed.json in the nearest folder above the program (or, for a program built
		/// elsewhere, above the working directory) that has one.
		/// </summary>
		static string SeedPathGet()
		{
			string env = Environment.GetEnvironmentVariable("SFS_SEED");
			if (!string.IsNullOrEmpty(env))
				return env;

			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, "stubs", "SmartFox", "seed.json");
					if (File.Exists(path))
						return path;
				}
			}
			throw new FileNotFoundException("No stubs/SmartFox/seed.json above " + AppContext.BaseDirectory + " or the working directory, and SFS_SEED is not set");
		}

		void SeedLoad(string json)
		{
			using (var doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement;
				mZone = root.GetProperty("zone").GetString();
				mServerStatus = root.GetProperty("serverStatus").GetString();
				mStartRp = root.GetProperty("startRp").GetInt32();
				mStartVp = root.GetProperty("startVp").GetInt32();
				mScanCost = root.GetProperty("scanCost").GetInt32();
				mShieldHours = root.GetProperty("shieldHours").GetDouble();
				mRewardCfg = Compact(root.GetProperty("rewardCfg"));

				foreach (JsonElement e in root.GetProperty("accounts").EnumerateArray())
				{
					var a = new Account
					{
						accId = e.GetProperty("accId").GetInt32(),
						signInId = e.GetProperty("signInId").GetString(),
						playerName = e.GetProperty("playerName").GetString(),
						exp = e.GetProperty("exp").GetInt32(),
						rep = e.GetProperty("rep").GetInt32(),
						vp = e.GetProperty("vp").GetInt32(),
					};
					JsonElement v;
					if (e.TryGetProperty("collectedVpDate", out v))
						a.collectedVpDate = v.GetString();
					if (e.TryGetProperty("base", out v))
					{
						a.layout = RawGet(v, "layout");
						a.layoutDeco = RawGet(v, "layoutDeco");
						a.deployInfoOff = RawGet(v, "deployInfoOff");
						a.deployInfoDef = RawGet(v, "deployInfoDef");
						a.deployInfoDeco = RawGet(v, "deployInfoDeco");
						a.upgradeInfo = RawGet(v, "upgradeInfo");
					}
					if (e.TryGetProperty("opponents", out v))
						a.opponents = v.EnumerateArray().Select(x => x.GetInt32()).ToList();
					if (e.TryGetProperty("defLog", out v))
						a.defLogs = v.EnumerateArray().Select(x => Compact(x)).ToList();
					if (e.TryGetProperty("posterCollected", out v))
						a.posterCollected = v.GetBoolean();
					if (e.TryGetProperty("tvcCollected", out v))
						a.tvcCollected = v.GetBoolean();
					mAccounts.Add(a);
				}
			}
		}

		static string RawGet(JsonElement obj, string key)
		{
			JsonElement v;
			return obj.TryGetProperty(key, out v) && v.ValueKind != JsonValueKind.Null ? Compact(v) : null;
		}

		/// <summary>The element as one-line JSON, as the game saves it.</summary>
		static string Compact(JsonElement e)
		{
			return JsonSerializer.Serialize(e);
		}
	}
}
