using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in is one static world, and the game keeps its state in statics too; so every
/// test runs in its own fresh copy of the game's assemblies.
/// </summary>
public static class Fresh
{
	/// <summary>Runs the calling test in a fresh copy; true when it has, and the caller returns.</summary>
	public static bool Elsewhere(object test, [CallerMemberName] string method = null)
	{
		if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
			return false;
		Copy copy = new Copy();
		try
		{
			Type type = copy.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location).GetType(test.GetType().FullName);
			type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(type), null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			copy.Unload();
		}
		return true;
	}

	class Copy : AssemblyLoadContext
	{
		public Copy() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			if (name.Name != "Stubs" && name.Name != "Game" && name.Name != "Example")
				return null;
			return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}
}

/// <summary>The game started as README's command starts it, with a fresh save folder, its log kept.</summary>
public sealed class Play
{
	readonly StringWriter log = new StringWriter();

	public Play(params string[] commands) : this(null, commands) { }

	/// <summary>Starts after saved() has written what a player saved before this run.</summary>
	public Play(Action saved, params string[] commands)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		Engine.Out = log;
		if (saved != null)
			saved();
		Program.Start();
		Do(commands);
	}

	/// <summary>Started and gone through Play to the level map.</summary>
	public static Play Map(Action saved = null)
	{
		return new Play(saved, "frames 30", "click ButtonPlay", "frames 40");
	}

	/// <summary>Started, gone to the map and into Level_1 through its panel's Play.</summary>
	public static Play Level(Action saved = null)
	{
		return Map(saved).Do("click Level1", "frames 20", "click ButtonPlayLevel", "frames 40");
	}

	public static PlayerManager Player { get { return Game.GameplayDirector.PlayerManager; } }

	/// <summary>Puts a thing of the level at x, y, at rest.</summary>
	public static void Place(Component thing, float x, float y)
	{
		thing.transform.position = new Vector3(x, y, 0);
		if (thing.GetComponent<Rigidbody>() != null)
			thing.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	public static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// <summary>Seconds since midnight now, as the game counts battery times.</summary>
	public static float Now
	{
		get { return DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second; }
	}

	public Play Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Command(command);
		return this;
	}

	public string Log { get { return log.ToString().Replace("\r\n", "\n"); } }

	public static GameManager Game { get { return GameManager.Instance; } }
}
