/*
 * Shows a Facebook avatar for either the player or one friend. Start picks the frame sprite by
 * IsMainPlayer and asks FacebookManager to load the user's texture from file at 40 by 40. Update
 * then polls each frame while logged in, until the needed texture exists. It then assigns the
 * texture and sets IsTextureLoaded so the polling stops.
 */
using UnityEngine;

public class UserProfile : MonoBehaviour {
	GameManager gameManager;
	public UITexture TextureAvatar;
	public UISprite SpriteFrame;

	public string UserId;

	public bool IsMainPlayer;

	public bool IsTextureLoaded;
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		if(IsMainPlayer)
			SpriteFrame.spriteName = "MarcoFB1";
		else
			SpriteFrame.spriteName = "MarcoFB2";
		FacebookManager.LoadTextureFromFile(UserId, 40, 40);
	}
	
	// Update is called once per frame
	void Update () {
		if(FacebookManager.IsLogin && !IsTextureLoaded)
		{
			// A friend who is not yet in the dictionary, or has no texture yet, is simply retried
			// on the next frame.
			if(IsMainPlayer && FacebookManager.UserTexture != null)
			{
				TextureAvatar.mainTexture = FacebookManager.UserTexture;
				IsTextureLoaded = true;
			}
			else if(!IsMainPlayer && FacebookManager.friends.ContainsKey(UserId))
			{
				if(FacebookManager.friends[UserId].texture != null)
				{
					TextureAvatar.mainTexture = FacebookManager.friends[UserId].texture;
					IsTextureLoaded = true;
				}
			}
		}
	}
}
