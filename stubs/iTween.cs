// Stand-in for the iTween plug-in: MoveTo (to a point or along a path, world or local), ScaleTo
// and RotateTo over time, linear (easing is ignored), with loops and an oncomplete message; and
// iTweenPath, the named paths placed in a scene.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInExpo, easeOutExpo, easeInOutExpo }
	public enum LoopType { none, loop }

	string kind;
	Vector3[] path;
	float time, elapsed;
	bool isLocal;
	LoopType loopType;
	string onComplete;
	GameObject onCompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, "scale", new[] { scale }, Hash("time", time)); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, "rotate", new[] { rotation }, Hash("time", time)); }

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3[] path = args["path"] as Vector3[];
		Launch(target, "move", path ?? new[] { (Vector3)args["position"] }, args);
	}

	/// <summary>A new tween of a kind replaces the running one of that kind on the object.</summary>
	static void Launch(GameObject target, string kind, Vector3[] points, Hashtable args)
	{
		foreach (Component c in target.components)
			if (c is iTween && ((iTween)c).kind == kind)
				Destroy(c);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.isLocal = args["islocal"] is bool && (bool)args["islocal"];
		tween.time = args["time"] == null ? 1f : System.Convert.ToSingle(args["time"]);
		tween.loopType = args["looptype"] is LoopType ? (LoopType)args["looptype"] : LoopType.none;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
		bool fromPath = args["path"] != null && !(args["movetopath"] is bool && (bool)args["movetopath"]);
		List<Vector3> path = new List<Vector3>(points);
		if (!fromPath)
			path.Insert(0, tween.Value);
		tween.path = path.ToArray();
	}

	Vector3 Value
	{
		get { return kind == "scale" ? transform.localScale : kind == "rotate" ? transform.localEulerAngles : isLocal ? transform.localPosition : transform.position; }
		set
		{
			if (kind == "scale")
				transform.localScale = value;
			else if (kind == "rotate")
				transform.localEulerAngles = value;
			else if (isLocal)
				transform.localPosition = value;
			else
				transform.position = value;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		// Progress here is linear whatever easetype is passed. iTween eases by that value and
		// defaults to easeOutExpo.
		float percent = Mathf.Clamp01(elapsed / Mathf.Max(time, 0.0001f));
		Value = PointOnPath(path, percent);
		if (percent < 1f)
			return;
		if (loopType == LoopType.loop)
			elapsed = 0f;
		else
		{
			Destroy(this);
			if (!string.IsNullOrEmpty(onComplete))
				onCompleteTarget.SendMessage(onComplete);
		}
	}

	/// <summary>The point at a fraction (0..1) of the path's length, along its straight pieces.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		// This stub joins the nodes with straight segments, unlike iTween, whose PointOnPath
		// follows a Catmull-Rom curve through them.
		float total = 0f;
		for (int i = 1; i < path.Length; i++)
			total += Vector3.Distance(path[i - 1], path[i]);
		float left = Mathf.Clamp01(percent) * total;
		for (int i = 1; i < path.Length; i++)
		{
			float piece = Vector3.Distance(path[i - 1], path[i]);
			if (left <= piece && piece > 0f)
				return Vector3.Lerp(path[i - 1], path[i], left / piece);
			left -= piece;
		}
		return path[path.Length - 1];
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName;
	public List<Vector3> nodes;

	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in World.All<iTweenPath>())
			if (p.pathName == requestedName)
				return p.nodes.ToArray();
		Debug.LogError("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
