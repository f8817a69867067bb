// Stand-in for the Facebook SDK plug-in (sign-in and social, a plain stand-in): the signed-in user and
// the friends, with their scores, come from profile.json beside this file; avatar links point at the
// blank avatar.png there. FB.API answers on a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Facebook
{
	public enum HttpMethod { GET, POST }

	public delegate void FacebookDelegate(FBResult result);

	/// <summary>The user and friends of profile.json, and the user's posted score.</summary>
	public static class ProfileData
	{
		public const string AppId = "YOUR_FACEBOOK_APP_ID";
		static readonly string folder = Path.Combine(AppContext.BaseDirectory, "stubs", "Facebook");
		static readonly JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "profile.json")));
		public static readonly string AvatarLink = new Uri(Path.Combine(folder, "avatar.png")).AbsoluteUri;
		internal static int? userScore;

		public static JsonNode User { get { return data["user"]; } }
		public static IEnumerable<JsonNode> Friends { get { return data["friends"].AsArray(); } }
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>JSON to dictionaries, lists and values.</summary>
	public static class Json
	{
		public static object Deserialize(string json) { return Convert(JsonNode.Parse(json)); }

		static object Convert(JsonNode node)
		{
			if (node is JsonObject o) return o.ToDictionary(p => p.Key, p => Convert(p.Value));
			if (node is JsonArray a) return a.Select(Convert).ToList();
			if (node == null) return null;
			JsonElement e = node.GetValue<JsonElement>();
			if (e.ValueKind == JsonValueKind.Number) return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
			if (e.ValueKind == JsonValueKind.String) return e.GetString();
			return e.ValueKind == JsonValueKind.True;
		}
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public FBResult(string text) { Text = text; }
}

public static class FB
{
	public static bool IsInitialized { get; internal set; }

	public static void ActivateApp() { Console.WriteLine("[facebook] app activated"); }

	public static class AppEvents
	{
		public static void LogEvent(string eventName) { Console.WriteLine("[facebook] event " + eventName); }
	}

	/// <summary>POST /me/scores stores the user's score; GET /me/scores and /APP_ID/scores give the scores.</summary>
	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, Dictionary<string, string> formData)
	{
		string path = query.Split('?')[0];
		var data = new JsonArray();
		string answer;
		if (method == Facebook.HttpMethod.POST && path == "/me/scores")
		{
			Facebook.ProfileData.userScore = int.Parse(formData["score"]);
			answer = "{\"success\":true}";
		}
		else if (path == "/me/scores" || path == "/" + Facebook.ProfileData.AppId + "/scores")
		{
			var scores = new List<(JsonNode user, int score)>();
			if (Facebook.ProfileData.userScore != null) scores.Add((Facebook.ProfileData.User, Facebook.ProfileData.userScore.Value));
			if (path != "/me/scores") scores.AddRange(Facebook.ProfileData.Friends.Select(f => (f, (int)f["score"])));
			foreach (var entry in scores.OrderByDescending(s => s.score))
				data.Add(new JsonObject
				{
					["user"] = new JsonObject { ["id"] = (string)entry.user["id"], ["name"] = (string)entry.user["name"] },
					["score"] = entry.score,
					["application"] = new JsonObject { ["id"] = Facebook.ProfileData.AppId },
				});
			answer = new JsonObject { ["data"] = data }.ToJsonString();
		}
		else
			answer = "{\"error\":{\"message\":\"unknown path " + path + "\"}}";
		Console.WriteLine("[facebook] " + method + " " + path);
		UnityEngine.Engine.later.Add(() => callback(new FBResult(answer)));
	}
}
