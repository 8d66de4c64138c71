// Stand-in for the NGUI plug-in: widgets that hold what they show, panels with alpha and depth,
// and tweens that really run over their duration and report when done. Clicks, drags, hovers and
// presses reach the scripts as messages sent by the host.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UITable : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
	/// <summary>No root scaling here: one pixel is one unit.</summary>
	public static float GetPixelSizeAdjustment(GameObject go) { return 1f; }
}

/// <summary>Runs from 0 to 1 over duration; when done, sends callWhenFinished to eventReceiver.</summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor;
	int direction = 1;

	protected abstract void OnUpdate(float factor);

	internal void Restart()
	{
		factor = 0f;
		direction = 1;
		enabled = true;
		OnUpdate(0f);
	}

	void Update()
	{
		factor += direction * Time.deltaTime / Mathf.Max(duration, 0.0001f);
		if (style == Style.Once && factor >= 1f)
		{
			OnUpdate(1f);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this);
			return;
		}
		if (style == Style.Loop && factor >= 1f)
			factor -= 1f;
		else if (style == Style.PingPong && (factor >= 1f || factor <= 0f))
		{
			factor = Mathf.Clamp01(factor);
			direction = -direction;
		}
		OnUpdate(factor);
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.style = Style.Once;
		tween.duration = duration;
		tween.eventReceiver = null;
		tween.callWhenFinished = null;
		return tween;
	}
}

/// <summary>Fades the panel on its object, else its widget.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	float value
	{
		get
		{
			UIPanel panel = GetComponent<UIPanel>();
			UIWidget widget = GetComponent<UIWidget>();
			return panel != null ? panel.alpha : widget != null ? widget.color.a : 1f;
		}
		set
		{
			UIPanel panel = GetComponent<UIPanel>();
			UIWidget widget = GetComponent<UIWidget>();
			if (panel != null)
				panel.alpha = value;
			else if (widget != null)
				widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, value);
		}
	}

	protected override void OnUpdate(float factor) { value = from + (to - from) * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		tween.Restart();
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = from + (to - from) * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.Restart();
		return tween;
	}
}

/// <summary>
/// A button that names a method: a click calls it on the target's scripts (else the button's),
/// even while the target is inactive, as NGUI's event delegates do.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		foreach (Component c in (target != null ? target : gameObject).components.ToArray())
			if (c is MonoBehaviour)
				World.Message((MonoBehaviour)c, functionName);
	}
}
