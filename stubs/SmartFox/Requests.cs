// Stand-in for SmartFoxServer 2X client's requests (Sfs2X.Requests): IRequest, LoginRequest, ExtensionRequest.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}

	public class LoginRequest : IRequest
	{
		public readonly string UserName;
		public readonly string ZoneName;

		/// <summary>The password is not checked: the game signs in with its sign-in id alone.</summary>
		public LoginRequest(string userName, string password, string zoneName)
		{
			UserName = userName;
			ZoneName = zoneName;
		}
	}

	public class ExtensionRequest : IRequest
	{
		public readonly string Command;
		public readonly ISFSObject Parameters;

		public ExtensionRequest(string extCmd, ISFSObject parameters)
		{
			Command = extCmd;
			Parameters = parameters ?? new SFSObject();
		}
	}
}
