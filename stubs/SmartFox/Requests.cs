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
		public readonly string Password;
		public readonly string ZoneName;

		public LoginRequest(string userName, string password, string zoneName)
		{
			UserName = userName;
			Password = password;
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
