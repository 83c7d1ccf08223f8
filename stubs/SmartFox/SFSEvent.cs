// Stand-in for SmartFoxServer 2X client's events (Sfs2X.Core): BaseEvent, SFSEvent names and the listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		string mType;
		IDictionary mParams;

		public BaseEvent(string type, IDictionary args)
		{
			mType = type;
			mParams = args ?? new Hashtable();
		}

		public string Type
		{
			get { return mType; }
		}

		/// <summary>Event arguments by name; a missing name reads as null.</summary>
		public IDictionary Params
		{
			get { return mParams; }
		}
	}

	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string CONNECTION_RESUME = "connectionResume";
		public const string CRYPTO_INIT = "cryptoInit";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string LOGOUT = "logout";
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string ADMIN_MESSAGE = "adminMessage";

		public SFSEvent(string type, IDictionary args) : base(type, args)
		{
		}
	}
}
