// The start: a console host that does the engine's part. It registers the scenes and prefabs,
// starts the game as its first scene would, then runs the player's typed commands, one a line,
// printing the log as frames run.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>GameManager goes on through LoadScene to MenuScene by itself.</summary>
	public static void Start()
	{
		Scenes.Register();
		if (GameManager.Instance == null)
			Engine.Log("[error] no GameManager");
	}

	public static void Command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		// As in the engine's frame, input comes after the Start of every behaviour that became active.
		if (w[0] == "click" || w[0] == "send" || w[0] == "finger" || w[0] == "tap")
			Engine.StartPending();
		GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
		switch (w[0])
		{
			case "frames":
				int n;
				if (w.Length < 2 || !int.TryParse(w[1], out n))
					Engine.Log("? frames N");
				else
					for (int i = 0; i < n && !Engine.QuitRequested; i++)
						Engine.Frame();
				break;
			case "key":
				if (w.Length > 1)
					Engine.PressKey(w[1]);
				break;
			case "click":
			case "send":
				if (target == null)
					Engine.Log("? no active object " + (w.Length > 1 ? w[1] : ""));
				else if (w[0] == "click" && w.Length == 2)
					target.SendMessage("OnClick");
				else if (w.Length == 3)
					target.SendMessage(w[2]);
				else if (w.Length > 3)
					target.SendMessage(w[2], Argument(w));
				break;
			case "finger":
			case "tap":
				Finger(w);
				break;
			case "state":
				Engine.Log(State());
				break;
			default:
				Engine.Log("? frames N | key K | click NAME [METHOD] | send NAME MESSAGE [ARG...] | finger down|drag|up X Y | tap X Y | state");
				break;
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Two numbers make a Vector2; else true/false, a whole number, a number or the word.</summary>
	static object Argument(string[] w)
	{
		float f;
		int i;
		if (w.Length == 5)
			return new Vector2(Number(w[3]), Number(w[4]));
		if (w[3] == "true" || w[3] == "false")
			return w[3] == "true";
		if (int.TryParse(w[3], out i))
			return i;
		return float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : w[3];
	}

	static void Finger(string[] w)
	{
		GameObject input = GameObject.FindGameObjectWithTag("InputCollider");
		bool tap = w[0] == "tap";
		if (input == null || w.Length < (tap ? 3 : 4))
		{
			Engine.Log("? no InputCollider here, or no X Y");
			return;
		}
		Vector2 at = new Vector2(Number(w[w.Length - 2]), Number(w[w.Length - 1]));
		if (tap)
			input.SendMessage("OnTap", new TapGesture { Position = at });
		else if (w[1] == "down")
			input.SendMessage("OnFingerDown", new FingerDownEvent { Position = at });
		else if (w[1] == "drag")
			input.SendMessage("OnDrag", new DragGesture { Position = at });
		else
			input.SendMessage("OnFingerUp", new FingerUpEvent { Position = at });
	}

	public static string State()
	{
		GameManager game = GameManager.Instance;
		string state = string.Format(CultureInfo.InvariantCulture, "[state] scene={0} game={1} batteries={2} light={3:F1} plankton={4} stars={5} levels={6} texts={7} \"{8}\"",
			Application.loadedLevelName, game.GameState, game.NumBateries, game.LightPercentTotal, game.TotalPlacton, game.TotalStars,
			game.listLevels.Count, game.ListTraduction.Count, game.ListTraduction[0]);
		GameplayDirector level = game.GameplayDirector;
		if (level != null && level.PlayerManager != null)
			state += string.Format(CultureInfo.InvariantCulture, " player={0} {1} run: plankton={2} fishes={3}",
				level.PlayerManager.transform.position, level.PlayerManager.State, level.PlactonRecolected, level.FishesRecolected);
		return state;
	}
}
