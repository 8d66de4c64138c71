using UnityEngine;

public class ScoreFB : MonoBehaviour {
	public UITexture TextureAvatar;
	public UILabel LabelUser, LabelTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The object is activated last so a slot appears with its fields already set. The score is
	/// shown as a raw integer.
	/// </summary>
	public void SetFields(string username, int score, Texture texture)
	{
		LabelTime.text = score.ToString();
		LabelUser.text = username;
		TextureAvatar.mainTexture = texture;
		gameObject.SetActive(true);
	}
}
