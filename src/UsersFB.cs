/*
 * Places Facebook avatars on the level map: one for the player on their furthest reached level,
 * then one for each friend on theirs. InitializeUsers must run first, because it sets gameManager
 * and then starts InitialiceScoreUsers. That coroutine fetches each friend's high scores once,
 * stores them in the levels' UserScores and caches the friend's reached level in
 * FacebookManager.friends. Level objects are found by the name "Level" plus their number, and
 * level n is read from listLevels[n - 1].
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using System.Linq;
using System.Collections.Generic;

public class UsersFB : MonoBehaviour {
	GameManager gameManager;
	public UserProfile UserFBPrefab;
	// Use this for initialization
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void InitializeUsers()
	{
		gameManager = GameManager.Instance;
		// The player's level is the last one in list order that is active and whose star
		// requirement is met, or 1 if none qualifies. Example: with 12 stars, levels needing 0, 10
		// and 15 stars give the second.
		int lastLevel = 1;

		foreach(Structs.Level level in gameManager.listLevels)
		{
			int starsMissing = level.starsUnlock - gameManager.TotalStars;
			if(level.IsActive && starsMissing <= 0)
				lastLevel = level.numLevel;
		}

		UserProfile mainPlayer = Instantiate(UserFBPrefab, Vector3.zero, Quaternion.identity) as UserProfile;
		mainPlayer.IsMainPlayer = true;
		mainPlayer.UserId = FacebookManager.UserId;
		mainPlayer.gameObject.GetComponent<UIPanel>().depth = 2;
		mainPlayer.transform.parent = GameObject.Find("Level" + lastLevel).transform;
		mainPlayer.transform.localScale = Vector3.one;
		mainPlayer.transform.localPosition = gameManager.listLevels[lastLevel - 1].AvatarPosition;

		// Setting parent keeps world position. The avatar is moved under the previous level and
		// placed there, then reparented to the current level without moving, then tweened locally
		// to the current spot over 3 s.
		if(lastLevel > 1) 
		{
			mainPlayer.transform.parent = GameObject.Find("Level" + (lastLevel - 1)).transform;
			mainPlayer.transform.localPosition = gameManager.listLevels[lastLevel - 2].AvatarPosition;
			mainPlayer.transform.parent = GameObject.Find("Level" + lastLevel).transform;
			iTween.MoveTo(mainPlayer.gameObject, iTween.Hash("position", gameManager.listLevels[lastLevel - 1].AvatarPosition, "time", 3f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true ));
		}

		StartCoroutine(InitialiceScoreUsers());
	}
	
	public IEnumerator InitialiceScoreUsers () {
		// Friends are walked by index, and the player's own entry is skipped.
		for(int i = 0; i < FacebookManager.friends.Count; i++)
		{
			var entry = FacebookManager.friends.ElementAt(i);
			if(!entry.Key.Equals(FacebookManager.UserId))
			{
				// Starts from the cached level; a friend not yet marked isOk is fetched from the
				// server.
				int lastLevel = entry.Value.score;
				if(!entry.Value.isOk)
				{
					WWW hs_get = new WWW("https://scores.example/services/pezio_gethighscores.php?iduser=" + entry.Key);
					float timeelapsed = 0;
					// Waits on the request, giving up after about 10 seconds of accumulated frame
					// time.
					while(! hs_get.isDone) 
					{
						timeelapsed += Time.deltaTime;
						if (timeelapsed > 10){break;}
						yield return hs_get;
					}
					
					
					if (hs_get.error != null) 
					{
						Debug.Log ("There was an error getting the high score: " + hs_get.error);
					} 
					
					// Parsing happens whenever the request completed, even after an error was
					// logged.
					if(hs_get.isDone)
					{
						Dictionary<string, object> responseObject = Json.Deserialize(hs_get.text) as Dictionary<string, object>;
						
						object highscores;
						
						List<object> scores = new List<object>();
						
						if(responseObject != null && responseObject.TryGetValue ("highscores", out highscores))
						{
							scores = (List<object>) highscores;
							foreach(object s in scores)
							{
								Dictionary<string, object> score = (Dictionary<string, object>) s;
								
								// Level and Best_Score arrive as strings, and out-of-range levels
								// are skipped. lastLevel ends as the level of the last entry in
								// response order, not the highest.
								int levelNum = int.Parse((string)score["Level"]);
								if(levelNum < 1 || levelNum > gameManager.listLevels.Count())
									continue;
								
								// The level is read, changed and written back into the list.
								Structs.Level level = gameManager.listLevels[levelNum - 1];
								level.UserScores[entry.Key] = int.Parse((string)score["Best_Score"]);
								gameManager.listLevels[levelNum - 1] = level;
								lastLevel = levelNum;
							}
						}	
					}
					// Caches the result and sets isOk so later runs skip the request; the friend
					// entry is likewise written back.
					FacebookManager.Friend friend = entry.Value;
					friend.score = lastLevel;
					friend.isOk = true;
					FacebookManager.friends[entry.Key] = friend;
				}

				// Friends with no reached level get no avatar. Friend avatars use depth 1, below
				// the player's 2, sit at the level's FriendPosition and have their picture
				// fetched.
				if(lastLevel > 0)
				{
					UserProfile user = Instantiate(UserFBPrefab, Vector3.zero, Quaternion.identity) as UserProfile;
					user.IsMainPlayer = false;
					user.UserId = entry.Key;
					user.gameObject.GetComponent<UIPanel>().depth = 1;
					user.transform.parent = GameObject.Find("Level" + lastLevel).transform;
					user.transform.localScale = Vector3.one;
					user.transform.localPosition = gameManager.listLevels[lastLevel - 1].FriendPosition;
					StartCoroutine(FacebookManager.GetPicture(user.UserId));
				}
			}
		}
		yield return null;
	}
}
