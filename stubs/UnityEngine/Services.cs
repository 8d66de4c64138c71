// Stand-in for the Unity engine's services: Time, Input, Application, Screen, Resources,
// PlayerPrefs, Debug and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>Every frame lasts fixedDeltaTime, scaled by timeScale.</summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 with no setter; Unity's fixedDeltaTime has the same default but can be
		/// set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale = 1f;
		internal static int frameCount;

		internal static void Advance()
		{
			frameCount++;
			deltaTime = fixedDeltaTime * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
	}

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	/// <summary>Keys come from the host; touches reach the game as FingerGestures events instead.</summary>
	public static class Input
	{
		internal static HashSet<string> down = new HashSet<string>(), next = new HashSet<string>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
		/// <summary>
		/// There are never touches: touchCount is always 0 and GetTouch throws for every index,
		/// whereas Unity reports the device's current touches.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
	}

	public enum RuntimePlatform { Android }
	public enum SystemLanguage { English, Spanish }

	public static class Application
	{
		/// <summary>
		/// Always Android, whatever the host runs on, where Unity reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage
		{
			// Only Spanish or English: every other UI language reads as English, while Unity names
			// many more languages.
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es" ? SystemLanguage.Spanish : SystemLanguage.English; }
		}
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }

		/// <summary>The GAME_DATA_PATH setting moves it.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "underwater-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { World.RequestLoad(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			World.RequestLoad(name, operation);
			return operation;
		}

		public static void Quit()
		{
			Engine.Log("[quit]");
			Engine.QuitRequested = true;
		}

		/// <summary>There is no renderer: the screenshot is a blank PNG of the screen's size.</summary>
		public static void CaptureScreenshot(string path, int superSize)
		{
			int scale = Math.Max(1, superSize);
			string directory = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(directory);
			File.WriteAllBytes(path, new Texture2D(Screen.width * scale, Screen.height * scale).EncodeToPNG());
			Engine.Log("[screenshot] " + path);
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1136;
		public static int height { get; internal set; } = 640;
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>A TextAsset from Resources/path.txt beside the game, else the prefab the host registered.</summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (File.Exists(file))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return Engine.Prefab(path);
		}

		/// <summary>
		/// Frees nothing and returns an operation that is already done, whereas Unity unloads
		/// assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	/// <summary>Kept in a file under persistentDataPath, read at first use, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] f = line.Split('\t');
						if (f.Length == 3)
							values[f[0]] = f[1] == "i" ? (object)int.Parse(f[2], CultureInfo.InvariantCulture) : float.Parse(f[2], CultureInfo.InvariantCulture);
					}
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : "f";
				lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(FilePath, lines);
		}

		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log("[log] " + message); }
		public static void LogError(object message) { Engine.Log("[error] " + message); }
	}

	/// <summary>
	/// Answers on a later frame. URLs whose path starts with /services/ go to the game-server
	/// stand-in; there is no network for any other.
	/// </summary>
	public class WWW
	{
		readonly string url;
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			text = "";
			Engine.NextFrame(Answer);
		}

		void Answer()
		{
			Uri uri;
			string failure = "Could not resolve host";
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.AbsolutePath.StartsWith("/services/"))
				text = GameServer.Answer(uri, out failure) ?? "";
			error = failure;
			isDone = true;
		}
	}
}
