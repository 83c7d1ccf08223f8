// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): Get(url) reads <web root>/<host>/<path>, the web root
// being the folder named by the setting UNITY_WEB_ROOT. A missing file answers 404 (an HTTP error: isError stays false,
// as Unity's, and error says 404); a host with no folder there, or no web root set, is a system error (isError), as an
// unreachable host. The answer is there at once. No connection is made.
using System;
using System.IO;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] mData;
		public string text { get { return mData == null ? null : System.Text.Encoding.UTF8.GetString(mData); } }
	}

	public class UnityWebRequest
	{
		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		// A system error (host unreachable); HTTP errors such as 404 show in responseCode.
		public bool isError { get; private set; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() }; }

		public AsyncOperation Send() { return SendWebRequest(); }
		public AsyncOperation SendWebRequest()
		{
			if (!isDone)
				Answer();
			isDone = true;
			return new AsyncOperation { isDone = true };
		}

		void Answer()
		{
			string root = Environment.GetEnvironmentVariable("UNITY_WEB_ROOT");
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				Fail("Malformed URL");
				return;
			}
			string hostDir = string.IsNullOrEmpty(root) ? null : Path.GetFullPath(Path.Combine(root, uri.Host));
			if (hostDir == null || !Directory.Exists(hostDir))
			{
				Fail("Cannot resolve destination host");
				return;
			}
			string file = Path.GetFullPath(Path.Combine(hostDir, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
			if (!file.StartsWith(hostDir + Path.DirectorySeparatorChar) || !File.Exists(file))
			{
				responseCode = 404;
				error = "HTTP/1.1 404 Not Found";
				if (downloadHandler != null)
					downloadHandler.mData = new byte[0];
				return;
			}
			responseCode = 200;
			if (downloadHandler != null)
				downloadHandler.mData = File.ReadAllBytes(file);
		}

		void Fail(string message)
		{
			isError = true;
			error = message;
		}
	}
}
