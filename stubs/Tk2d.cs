// Stand-in for the 2D Toolkit plug-in: sprites with colour and flips, an animator that keeps the
// clip it plays, and a text mesh. Nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public bool FlipX;
	public bool FlipY;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string CurrentClip { get; private set; }

	public void Play(string clipName) { CurrentClip = clipName; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}
