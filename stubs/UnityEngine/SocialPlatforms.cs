// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): the local user signs in as the user named by the
// setting SOCIAL_USER_ID (default "player1"); that user has no friends on the platform.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
	}

	internal class LocalUser : ILocalUser
	{
		bool mAuthenticated;

		static string SignInId
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("SOCIAL_USER_ID");
				return string.IsNullOrEmpty(id) ? "player1" : id;
			}
		}

		// Before sign-in Unity's local user has id "0".
		public string id { get { return mAuthenticated ? SignInId : "0"; } }
		public string userName { get { return mAuthenticated ? SignInId : ""; } }
		public Texture2D image { get; } = new Texture2D(0, 0);
		public IUserProfile[] friends { get; } = new IUserProfile[0];

		public void Authenticate(Action<bool> callback)
		{
			mAuthenticated = true;
			callback?.Invoke(true);
		}
		public void LoadFriends(Action<bool> callback) { callback?.Invoke(mAuthenticated); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly SocialPlatforms.LocalUser sLocalUser = new SocialPlatforms.LocalUser();
		public static SocialPlatforms.ILocalUser localUser { get { return sLocalUser; } }
	}
}
