// Stand-in for the Facebook SDK (a sign-in service): login always succeeds as the account in
// facebook_account.json beside this assembly, a user with friends, and the session is kept in the
// save folder, so a later run starts logged in. FB.API answers the account, its friends and blank
// pictures; FB.AppRequest sends to every friend while logged in. Answers come on a later frame.
// Facebook.MiniJSON hands on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null; null for text that is not JSON.</summary>
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						map[p.Name] = Convert(p.Value);
					return map;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();

public class FBResult
{
	public string Text { get; internal set; }
	public string Error { get; internal set; }
	public Texture2D Texture { get; internal set; }
}

public static class FbDebug
{
	public static void Log(string message) { Engine.Log("[fb] " + message); }
}

public static class FB
{
	static JsonElement account;

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	static JsonElement Account
	{
		get
		{
			if (account.ValueKind == JsonValueKind.Undefined)
				account = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "facebook_account.json"))).RootElement;
			return account;
		}
	}

	static void Answer(FacebookDelegate callback, FBResult result)
	{
		Engine.NextFrame(() => { if (callback != null) callback(result); });
	}

	static string Session { get { return Path.Combine(Application.persistentDataPath, "facebook_session"); } }

	public static void Init(InitDelegate onInitComplete)
	{
		Engine.NextFrame(() =>
		{
			if (File.Exists(Session))
			{
				IsLoggedIn = true;
				UserId = File.ReadAllText(Session);
			}
			onInitComplete();
		});
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		string id = Account.GetProperty("id").GetString();
		Engine.NextFrame(() =>
		{
			IsLoggedIn = true;
			UserId = id;
			File.WriteAllText(Session, id);
			Engine.Log("[fb] logged in as " + Account.GetProperty("name").GetString());
		});
		Answer(callback, new FBResult { Text = "{\"is_logged_in\":true,\"user_id\":\"" + id + "\"}" });
	}

	/// <summary>Answers /me, /me/friends and /{id}/picture (a blank square of the asked size).</summary>
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
	{
		FBResult result = new FBResult { Text = "" };
		string[] parts = query.Split('?');
		string[] path = parts[0].Trim('/').Split('/');
		if (!IsLoggedIn)
			result.Error = "An active access token must be used to query information about the current user.";
		else if (path.Length == 1 && path[0] == "me")
			result.Text = "{\"id\":\"" + UserId + "\",\"name\":" + JsonSerializer.Serialize(Account.GetProperty("name").GetString()) + "}";
		else if (path.Length == 2 && path[0] == "me" && path[1] == "friends")
			result.Text = "{\"data\":" + Account.GetProperty("friends").GetRawText() + "}";
		else if (path.Length == 2 && path[1] == "picture")
		{
			int size = 50;
			foreach (string arg in parts.Length > 1 ? parts[1].Split('&') : new string[0])
				if (arg.StartsWith("width="))
					int.TryParse(arg.Substring(6), out size);
			result.Texture = new Texture2D(size, size) { name = path[0] };
		}
		else
			result.Error = "Unknown path components: " + parts[0];
		Answer(callback, result);
	}

	/// <summary>Sends the request to every friend of the account; logged out, to no one.</summary>
	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		if (!IsLoggedIn)
		{
			Engine.Log("[fb] request not sent: not logged in");
			Answer(callback, new FBResult { Text = "{\"cancelled\":true}", Error = "Not logged in" });
			return;
		}
		List<string> ids = new List<string>();
		foreach (JsonElement friend in Account.GetProperty("friends").EnumerateArray())
			ids.Add(friend.GetProperty("id").GetString());
		string request = (Math.Abs((message + DateTime.Now.Ticks).GetHashCode()) % 1000000000).ToString();
		Engine.Log("[fb] request sent to " + ids.Count + " friends: " + message);
		Answer(callback, new FBResult { Text = "{\"request\":\"" + request + "\",\"to\":" + JsonSerializer.Serialize(ids) + "}" });
	}
}
