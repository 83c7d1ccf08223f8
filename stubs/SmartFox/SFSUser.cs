// Stand-in for SmartFoxServer 2X client's SFSUser (Sfs2X.Entities): the logged-in user, by name.
namespace Sfs2X.Entities
{
	public class SFSUser
	{
		int mId;
		string mName;

		public SFSUser(int id, string name)
		{
			mId = id;
			mName = name;
		}

		public int Id
		{
			get { return mId; }
		}

		public string Name
		{
			get { return mName; }
		}
	}
}
