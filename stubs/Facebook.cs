// Stand-in for the Facebook Unity SDK's FB API: signs in locally and answers Graph queries from a graph the host loads.
using System;
using System.Collections.Generic;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST, DELETE }

	public class FBResult
	{
		public string Text;
		public string Error;

		public FBResult(string text, string error)
		{
			Text = text;
			Error = error;
		}
	}

	public static class FB
	{
		public static bool IsLoggedIn { get; set; }
		public static string UserId { get; set; }
		public static bool LoginCancelled { get; set; }
		public static Dictionary<string, string> Graph = new Dictionary<string, string>();

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			UnityHost.NextFrame(delegate {
				IsLoggedIn = !LoginCancelled;
				if (callback != null)
					callback(new FBResult(IsLoggedIn ? "{\"user_id\":\"" + UserId + "\"}" : "{\"cancelled\":true}", null));
			});
		}

		/// <summary>
		/// Unlike the SDK, which sends the query to Facebook's Graph API, this stub looks it up in
		/// Graph on the next frame and reports an unknown path as an error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			UnityHost.NextFrame(delegate {
				string json;
				FBResult result;
				if (Graph != null && query != null && Graph.TryGetValue(query, out json))
					result = new FBResult(json, null);
				else
					result = new FBResult(null, "Unknown path: " + query);
				if (callback != null)
					callback(result);
			});
		}
	}
}
