// Stand-in for the game's own score server (a game server), in memory, behind WWW: the five
// services/*.php calls. Users, their best rows per level and their batteries; it starts with the
// rows of game_server.json beside this assembly (the friends' scores).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class GameServer
{
	const int StartBatteries = 10;
	static readonly HashSet<string> users = new HashSet<string>();
	static readonly Dictionary<string, SortedDictionary<int, int[]>> rows = Load();
	static readonly Dictionary<string, int> batteries = new Dictionary<string, int>();

	/// <summary>While false the server cannot be reached.</summary>
	public static bool Online = true;

	/// <summary>The service's answer to a URL whose path starts with /services/, or null with an error.</summary>
	public static string Answer(Uri url, out string error)
	{
		error = null;
		if (!Online)
		{
			error = "Failed to connect to " + url.Host;
			return null;
		}
		Dictionary<string, string> q = new Dictionary<string, string>();
		foreach (string pair in url.Query.TrimStart('?').Split('&'))
		{
			string[] kv = pair.Split(new[] { '=' }, 2);
			if (kv.Length == 2)
				q[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
		}
		string user;
		if (!q.TryGetValue("iduser", out user) || user == "")
			return Fail(out error, "400 Bad Request");
		string service = url.AbsolutePath;
		int n;
		if (service.EndsWith("saveuser.php"))
		{
			users.Add(user);
			return "OK";
		}
		if (service.EndsWith("savehighscores.php"))
		{
			int level, fishes, best;
			if (!int.TryParse(q.GetValueOrDefault("level"), out level) || !int.TryParse(q.GetValueOrDefault("fishes"), out fishes) || !int.TryParse(q.GetValueOrDefault("best_score"), out best))
				return Fail(out error, "400 Bad Request");
			users.Add(user);
			if (!rows.ContainsKey(user))
				rows[user] = new SortedDictionary<int, int[]>();
			rows[user][level] = new[] { fishes, best };
			return "OK";
		}
		if (service.EndsWith("savebatteries.php"))
		{
			if (!int.TryParse(q.GetValueOrDefault("batteries"), out n))
				return Fail(out error, "400 Bad Request");
			batteries[user] = Batteries(user) + n;
			return batteries[user].ToString();
		}
		if (service.EndsWith("gethighscores.php"))
		{
			StringBuilder json = new StringBuilder("{\"highscores\":[");
			if (rows.ContainsKey(user))
				foreach (KeyValuePair<int, int[]> row in rows[user])
					json.Append(json[json.Length - 1] == '[' ? "" : ",").AppendFormat("{{\"Level\":\"{0}\",\"Fishes\":\"{1}\",\"Best_Score\":\"{2}\"}}", row.Key, row.Value[0], row.Value[1]);
			return json.Append("]}").ToString();
		}
		if (service.EndsWith("getbatteries.php"))
			return "{\"" + q.GetValueOrDefault("field", "batteries") + "\":\"" + Batteries(user) + "\"}";
		return Fail(out error, "404 Not Found");
	}

	static Dictionary<string, SortedDictionary<int, int[]>> Load()
	{
		Dictionary<string, SortedDictionary<int, int[]>> saved = new Dictionary<string, SortedDictionary<int, int[]>>();
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "game_server.json"))))
			foreach (JsonProperty user in doc.RootElement.EnumerateObject())
			{
				saved[user.Name] = new SortedDictionary<int, int[]>();
				foreach (JsonElement row in user.Value.EnumerateArray())
					saved[user.Name][row.GetProperty("Level").GetInt32()] = new[] { row.GetProperty("Fishes").GetInt32(), row.GetProperty("Best_Score").GetInt32() };
			}
		return saved;
	}

	static int Batteries(string user)
	{
		int n;
		return batteries.TryGetValue(user, out n) ? n : StartBatteries;
	}

	static string Fail(out string error, string message)
	{
		error = message;
		return null;
	}
}
