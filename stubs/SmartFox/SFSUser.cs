// Stand-in for SmartFoxServer 2X client's SFSUser (Sfs2X.Entities): the logged-in user, by name.
namespace Sfs2X.Entities
{
	public class SFSUser
	{
		string mName;

		public SFSUser(string name)
		{
			mName = name;
		}

		public string Name
		{
			get { return mName; }
		}
	}
}
