// Stand-in for the CameraFade script: there is no screen to fade, so it only calls its action
// once the delay and the fade's duration have passed.
using System;
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onComplete)
	{
		GameObject go = new GameObject("CameraFade");
		DontDestroyOnLoad(go);
		go.AddComponent<CameraFade>().StartCoroutine(Fade(go, delay + duration, onComplete));
	}

	static IEnumerator Fade(GameObject go, float time, Action onComplete)
	{
		yield return new WaitForSeconds(time);
		Destroy(go);
		onComplete();
	}
}
