// Stand-in for SmartFoxServer 2X client's ConfigData (Sfs2X.Util): the connection settings NetworkMgrSfs fills in.
namespace Sfs2X.Util
{
	public class ConfigData
	{
		public string Host = "127.0.0.1";
		public int Port = 9933;
		public int HttpPort = 8080;
		public int HttpsPort = 8443;
		public string Zone;
	}
}
