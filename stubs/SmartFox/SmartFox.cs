// Stand-in for SmartFoxServer 2X client's SmartFox (Sfs2X): hands each request to the in-process game-server stand-in
// (SmartFoxStandIn.GameServerStandIn, no network) and raises the queued replies only from ProcessEvents().
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using SmartFoxStandIn;

namespace Sfs2X
{
	public class SmartFox
	{
		readonly Dictionary<string, EventListenerDelegate> mListeners = new Dictionary<string, EventListenerDelegate>();
		readonly Queue<BaseEvent> mEvents = new Queue<BaseEvent>();
		ConfigData mConfig;
		GameServerStandIn.Session mSession;

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			EventListenerDelegate cur;
			mListeners.TryGetValue(eventType, out cur);
			mListeners[eventType] = cur + listener;
		}

		public void RemoveAllEventListeners()
		{
			mListeners.Clear();
		}

		public void Connect(ConfigData cfg)
		{
			mConfig = cfg;
			if (mSession != null)
			{
				EventQueue(SFSEvent.CONNECTION, "success", false, "errorMessage", "Already connected");
				return;
			}
			mSession = GameServerStandIn.Instance.Connect(EventQueue);
			EventQueue(SFSEvent.CONNECTION, "success", true);
		}

		public void Disconnect()
		{
			if (mSession == null)
				return;
			GameServerStandIn.Instance.Disconnect(mSession);
			mSession = null;
			EventQueue(SFSEvent.CONNECTION_LOST, "errorMessage", "manual");
		}

		/// <summary>The key exchange, run as a coroutine by the caller; CRYPTO_INIT follows.</summary>
		public IEnumerator InitCrypto()
		{
			yield return null;
			bool ok = mSession != null && GameServerStandIn.Instance.CryptoInit(mSession);
			if (ok)
				EventQueue(SFSEvent.CRYPTO_INIT, "success", true);
			else
				EventQueue(SFSEvent.CRYPTO_INIT, "success", false, "errorMessage", "Not connected");
		}

		/// <summary>Requests sent while not connected are dropped, as over a closed socket.</summary>
		public void Send(IRequest request)
		{
			if (mSession == null)
				return;

			var login = request as LoginRequest;
			if (login != null)
			{
				string zone = string.IsNullOrEmpty(login.ZoneName) && mConfig != null ? mConfig.Zone : login.ZoneName;
				GameServerStandIn.Instance.Login(mSession, login.UserName, zone);
				return;
			}

			var ext = request as ExtensionRequest;
			if (ext != null)
			{
				var param = ext.Parameters as SFSObject;
				GameServerStandIn.Instance.ExtensionRequest(mSession, ext.Command, param != null ? param.Copy() : new SFSObject());
			}
		}

		/// <summary>Raises the events queued so far; those queued meanwhile wait for the next call.</summary>
		public void ProcessEvents()
		{
			int count = mEvents.Count;
			for (int i = 0; i < count && mEvents.Count > 0; ++i)
			{
				BaseEvent evt = mEvents.Dequeue();
				EventListenerDelegate listener;
				if (mListeners.TryGetValue(evt.Type, out listener) && listener != null)
					listener(evt);
			}
		}

		void EventQueue(string type, params object[] keyValues)
		{
			if (type == SFSEvent.CONNECTION_LOST)
				mSession = null;
			var args = new Hashtable();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
				args[keyValues[i]] = keyValues[i + 1];
			mEvents.Enqueue(new SFSEvent(type, args));
		}
	}
}
