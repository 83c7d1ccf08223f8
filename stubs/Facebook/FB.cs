// Stand-in for the Facebook SDK's sign-in (sign-in services are not rebuilt): it signs in the user named by the
// setting SOCIAL_USER_ID (default "player1"), whose friends are the ids in SOCIAL_FRIEND_IDS (comma-separated).
// Only the calls SocialFB makes; each answers at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public string UserId { get; internal set; }
		public static AccessToken CurrentAccessToken { get; internal set; }
	}

	public interface ILoginResult
	{
		string Error { get; }
		bool Cancelled { get; }
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
	}

	public enum HttpMethod { GET, POST, DELETE }

	public static class FB
	{
		static string UserId { get { return Environment.GetEnvironmentVariable("SOCIAL_USER_ID") ?? "player1"; } }

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
		{
			Result r = new Result();
			if (!IsInitialized || UserId.Length == 0)
				r.Error = "Sign-in failed";
			else
				r.AccessToken = AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId };
			callback(r);
		}

		// Graph queries of the signed-in user: "/me" (id, name) and "/me/friends" (data: id, name).
		public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
		{
			Result r = new Result();
			if (!IsLoggedIn)
				r.Error = "Not signed in";
			else if (query.StartsWith("/me/friends"))
			{
				string ids = Environment.GetEnvironmentVariable("SOCIAL_FRIEND_IDS") ?? "";
				List<object> data = ids.Split(',').Where(s => s.Length > 0)
					.Select(id => (object)new Dictionary<string, object> { { "id", id }, { "name", id } }).ToList();
				r.ResultDictionary = new Dictionary<string, object> { { "data", data } };
			}
			else if (query.StartsWith("/me"))
				r.ResultDictionary = new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", AccessToken.CurrentAccessToken.UserId } };
			else
				r.Error = "Unknown query " + query;
			callback(r);
		}
	}
}
