// Stand-in for the Unity engine's player loop: the one world of GameObjects, its messages,
// coroutines, Invoke timers, Destroy, Instantiate and scene loads, run frame by frame by the host
// through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host calls: scenes, prefabs, frames, typed keys and the log.</summary>
	public static class Engine
	{
		public static TextWriter Out = Console.Out;
		public static bool QuitRequested { get; internal set; }

		public static void Log(string line) { Out.WriteLine(line); }

		/// <summary>Registers a scene: its builder creates the scene's objects.</summary>
		public static void AddScene(string name, Action build) { World.scenes[name] = build; World.sceneOrder.Add(name); }

		/// <summary>Registers a prefab; it is built once, outside the world, on first use.</summary>
		public static void AddPrefab(string path, Func<GameObject> build) { World.prefabBuilders[path] = build; }

		public static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (!World.prefabs.TryGetValue(path, out prefab) && World.prefabBuilders.ContainsKey(path))
			{
				World.templateDepth++;
				try { prefab = World.prefabs[path] = World.prefabBuilders[path](); }
				finally { World.templateDepth--; }
			}
			return prefab;
		}

		public static T Prefab<T>(string path) where T : Component { return Prefab(path).GetComponent<T>(); }

		/// <summary>Runs an action at the start of the next frame: how the stand-ins answer.</summary>
		public static void NextFrame(Action action) { World.later.Add(action); }

		public static void PressKey(string key) { Input.next.Add(key.ToLowerInvariant()); }

		public static void Frame() { World.Frame(); }

		/// <summary>Runs the Start of behaviours that became active since the last frame, as the engine does before it handles input.</summary>
		public static void StartPending() { World.StartPending(); }
	}

	internal static class World
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<Action> later = new List<Action>();
		internal static int templateDepth;
		internal static bool TemplateMode { get { return templateDepth > 0; } }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int building;
		static string sceneToLoad;
		static AsyncOperation sceneOperation;

		internal static void Register(GameObject go)
		{
			if (go.template)
				return;
			objects.Add(go);
			go.awake = building == 0;
		}

		internal static GameObject Find(Predicate<GameObject> match)
		{
			foreach (GameObject go in objects)
				if (go.activeInHierarchy && match(go))
					return go;
			return null;
		}

		internal static IEnumerable<T> All<T>() where T : Component
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is T && !c.destroyed)
							yield return (T)c;
		}

		// ---- messages ----

		static MethodInfo Method(Type type, string name, object arg, bool withArg)
		{
			string key = type.FullName + "." + name + (withArg ? "/" + (arg == null ? "null" : arg.GetType().FullName) : "");
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name)
						continue;
					ParameterInfo[] p = m.GetParameters();
					if (withArg && p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
					{
						found = m;
						break;
					}
					if (p.Length == 0 && found == null)
						found = m;
				}
			return methods[key] = found;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Engine.Log("[exception] " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		/// <summary>Calls a message on one behaviour, if it has it. Returns what it returned.</summary>
		internal static object Message(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = Method(mb.GetType(), name, arg, withArg);
			return m == null ? null : Call(mb, m, arg);
		}

		internal static void Send(GameObject go, string name, object arg, bool requireReceiver, bool withArg)
		{
			bool received = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					MethodInfo m = mb == null || mb.destroyed ? null : Method(mb.GetType(), name, arg, withArg);
					if (m == null)
						continue;
					received = true;
					Call(mb, m, arg);
				}
			if (!received && requireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver on " + go.name + "!");
		}

		// ---- waking, activation, enabling ----

		internal static void ComponentAdded(Component c)
		{
			SerializedDefaults(c);
			if (!c.gameObject.template && building == 0 && c.gameObject.activeInHierarchy && c.gameObject.awake)
				Wake(c as MonoBehaviour);
		}

		/// <summary>As the engine's serializer does, null public strings, lists and arrays start empty.</summary>
		static void SerializedDefaults(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null || f.IsInitOnly)
					continue;
				if (f.FieldType == typeof(string))
					f.SetValue(c, "");
				else if (f.FieldType.IsArray)
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
				Message(mb, "OnEnable");
		}

		static void WakeObject(GameObject go)
		{
			go.awake = true;
			foreach (Component c in go.components.ToArray())
				Wake(c as MonoBehaviour);
		}

		internal static List<GameObject> ActiveTree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(root.transform, list);
			return list.FindAll(o => o.activeInHierarchy);
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.children)
				Collect(child, list);
		}

		internal static void ActivationChanged(List<GameObject> before, List<GameObject> after)
		{
			foreach (GameObject go in before)
				if (!after.Contains(go))
				{
					StopCoroutines(go);
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && mb.enabled)
							Message(mb, "OnDisable");
					}
				}
			if (building == 0)
				foreach (GameObject go in after)
					if (!before.Contains(go) && !go.template)
						WakeObject(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy)
				return;
			Message(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void Build(Action build)
		{
			int first = objects.Count;
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0)
				foreach (GameObject go in objects.GetRange(first, objects.Count - first))
					if (go.activeInHierarchy)
						WakeObject(go);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = null;
			Build(() =>
			{
				clone = CloneTree(source, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields((Component)pair.Key, (Component)pair.Value, map);
				clone.name = source.name + "(Clone)";
				if (position.HasValue)
				{
					clone.transform.position = position.Value;
					clone.transform.rotation = rotation;
				}
			});
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParent(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, go.transform, map);
			if (!source.activeSelf)
				go.SetActive(false);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Copies every instance field, private and non-serialized ones too, with lists and
			// arrays copied and remapped; Unity's Instantiate copies only serialized fields and
			// leaves the rest at their defaults.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			Behaviour b = from as Behaviour;
			if (b != null)
				((Behaviour)to).enabled = b.enabled;
		}

		/// <summary>References into the cloned hierarchy point at the clone's objects.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null && map.TryGetValue(o, out mapped))
				return mapped;
			IList list = value as IList;
			if (list == null || !(value is Array || value.GetType().IsGenericType))
				return value;
			IList copy = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType());
			for (int i = 0; i < list.Count; i++)
			{
				if (value is Array)
					copy[i] = Remap(list[i], map);
				else
					copy.Add(Remap(list[i], map));
			}
			return copy;
		}

		// ---- Destroy and DontDestroyOnLoad ----

		internal static void Destroy(Object o)
		{
			if (o != null && !toDestroy.Contains(o))
				toDestroy.Add(o);
		}

		internal static void Keep(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			while (go.transform.parent != null)
				go = go.transform.parent.gameObject;
			go.kept = true;
		}

		/// <summary>
		/// Only OnDisable is sent before destruction and OnDestroy never is, whereas Unity calls
		/// OnDestroy on each destroyed MonoBehaviour that had awoken.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled && c.gameObject.activeInHierarchy)
					Message((MonoBehaviour)c, "OnDisable");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (GameObject child in ActiveTree(go))
				foreach (Component c in child.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled)
						Message((MonoBehaviour)c, "OnDisable");
			List<GameObject> tree = new List<GameObject>();
			Collect(go.transform, tree);
			go.transform.SetParent(null);
			foreach (GameObject child in tree)
			{
				child.destroyed = true;
				foreach (Component c in child.components)
					c.destroyed = true;
				objects.Remove(child);
			}
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			try
			{
				if (!c.routine.MoveNext())
					c.done = true;
				else
				{
					c.wait = c.routine.Current;
					if (c.wait is WaitForSeconds)
						c.until = Time.time + ((WaitForSeconds)c.wait).seconds;
				}
			}
			catch (Exception e)
			{
				c.done = true;
				LogException(e);
			}
			if (c.done)
				coroutines.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds)
				return Time.time >= c.until - 1e-4f;
			if (c.wait is WWW)
				return ((WWW)c.wait).isDone;
			if (c.wait is AsyncOperation)
				return ((AsyncOperation)c.wait).isDone;
			if (c.wait is Coroutine)
				return ((Coroutine)c.wait).done;
			return true;
		}

		static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner.gameObject == (object)go)
					c.done = true;
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Invoke(MonoBehaviour owner, string name, float time)
		{
			invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + time, new KeyValuePair<MonoBehaviour, string>(owner, name)));
		}

		// ---- the frame ----

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void Each(string message, Func<MonoBehaviour, bool> when)
		{
			foreach (MonoBehaviour mb in All<MonoBehaviour>())
				if (Live(mb) && when(mb))
					Message(mb, message);
		}

		internal static void StartPending()
		{
			foreach (MonoBehaviour mb in All<MonoBehaviour>())
				if (Live(mb) && mb.awoken && !mb.started)
				{
					mb.started = true;
					IEnumerator routine = Message(mb, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
		}

		internal static void Frame()
		{
			Time.Advance();
			Input.down = Input.next;
			Input.next = new HashSet<string>();
			List<Action> answers = new List<Action>(later);
			later.Clear();
			foreach (Action answer in answers)
			{
				try { answer(); }
				catch (Exception e) { LogException(e); }
			}

			StartPending();
			// FixedUpdate runs exactly once each frame, even when timeScale is 0; Unity runs it as
			// many times as fixed steps fit into the scaled time, so not at all at timeScale 0.
			Each("FixedUpdate", mb => mb.started);
			Physics.Step();
			Each("Update", mb => mb.started);

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.frame == Time.frameCount)
					continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
					coroutines.Remove(c);
				}
				else if (Ready(c))
					Step(c);
			}

			foreach (KeyValuePair<float, KeyValuePair<MonoBehaviour, string>> timer in invokes.ToArray())
				if (Time.time >= timer.Key - 1e-4f)
				{
					invokes.Remove(timer);
					if (!timer.Value.Key.destroyed)
						Message(timer.Value.Key, timer.Value.Value);
				}

			Each("LateUpdate", mb => mb.started);

			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}

			if (sceneToLoad != null)
				LoadScene();
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, AsyncOperation operation)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			sceneToLoad = name;
			sceneOperation = operation;
		}

		static void LoadScene()
		{
			string name = sceneToLoad;
			AsyncOperation operation = sceneOperation;
			sceneToLoad = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept)
					DestroyNow(go);
			toDestroy.Clear();
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Time.timeSinceLevelLoad = 0;
			Engine.Log("[scene] " + name);
			Build(scenes[name]);
			foreach (GameObject go in objects.ToArray())
				if (go.kept && go.activeInHierarchy)
					Send(go, "OnLevelWasLoaded", Application.loadedLevel, false, true);
			if (operation != null)
				operation.isDone = true;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}
