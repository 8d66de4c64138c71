// Stand-in for the game's own score server (a game server) behind WWW: the five services/*.php
// calls. Users, their best rows per level and their batteries, kept in game_server.json in the save
// folder; while that file is not there yet, it starts with game_server.json beside this assembly
// (the friends' scores).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class GameServer
{
	const int StartBatteries = 10;
	static readonly Kept kept = Load();

	/// <summary>What the server keeps.</summary>
	class Kept
	{
		public HashSet<string> Users { get; set; }
		public Dictionary<string, SortedDictionary<int, Row>> Rows { get; set; }
		public Dictionary<string, int> Batteries { get; set; }
	}

	class Row
	{
		public int Fishes { get; set; }
		public int Best_Score { get; set; }
	}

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
			kept.Users.Add(user);
			Save();
			return "OK";
		}
		if (service.EndsWith("savehighscores.php"))
		{
			int level, fishes, best;
			if (!int.TryParse(q.GetValueOrDefault("level"), out level) || !int.TryParse(q.GetValueOrDefault("fishes"), out fishes) || !int.TryParse(q.GetValueOrDefault("best_score"), out best))
				return Fail(out error, "400 Bad Request");
			kept.Users.Add(user);
			if (!kept.Rows.ContainsKey(user))
				kept.Rows[user] = new SortedDictionary<int, Row>();
			kept.Rows[user][level] = new Row { Fishes = fishes, Best_Score = best };
			Save();
			return "OK";
		}
		if (service.EndsWith("savebatteries.php"))
		{
			if (!int.TryParse(q.GetValueOrDefault("batteries"), out n))
				return Fail(out error, "400 Bad Request");
			kept.Batteries[user] = Batteries(user) + n;
			Save();
			return kept.Batteries[user].ToString();
		}
		if (service.EndsWith("gethighscores.php"))
		{
			StringBuilder json = new StringBuilder("{\"highscores\":[");
			if (kept.Rows.ContainsKey(user))
				foreach (KeyValuePair<int, Row> row in kept.Rows[user])
					json.Append(json[json.Length - 1] == '[' ? "" : ",").AppendFormat("{{\"Level\":\"{0}\",\"Fishes\":\"{1}\",\"Best_Score\":\"{2}\"}}", row.Key, row.Value.Fishes, row.Value.Best_Score);
			return json.Append("]}").ToString();
		}
		if (service.EndsWith("getbatteries.php"))
			return "{\"" + q.GetValueOrDefault("field", "batteries") + "\":\"" + Batteries(user) + "\"}";
		return Fail(out error, "404 Not Found");
	}

	static string SavedFile { get { return Path.Combine(Application.persistentDataPath, "game_server.json"); } }

	static Kept Load()
	{
		string file = File.Exists(SavedFile) ? SavedFile : Path.Combine(AppContext.BaseDirectory, "game_server.json");
		return JsonSerializer.Deserialize<Kept>(File.ReadAllText(file));
	}

	static void Save()
	{
		File.WriteAllText(SavedFile, JsonSerializer.Serialize(kept));
	}

	static int Batteries(string user)
	{
		int n;
		return kept.Batteries.TryGetValue(user, out n) ? n : StartBatteries;
	}

	static string Fail(out string error, string message)
	{
		error = message;
		return null;
	}
}
