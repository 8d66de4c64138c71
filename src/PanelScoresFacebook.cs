/*
 * Fills up to five friend score slots for one level while the player is logged in to Facebook, and
 * hides the panel otherwise. ShowScores hides every slot, walks the level's scores in ascending
 * order, and hands each qualifying friend's name, score and avatar to the next ScoreFB slot, which
 * then shows itself.
 */
using UnityEngine;
using System.Linq;

public class PanelScoresFacebook : MonoBehaviour {
	GameManager gameManager;
	public UITable TableScores;
	public ScoreFB ScoreFB1, ScoreFB2, ScoreFB3, ScoreFB4, ScoreFB5;

	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowScores(Structs.Level level)
	{
		gameManager = GameManager.Instance;
		if(FacebookManager.IsLogin)
		{
			gameObject.SetActive(true);
			// Ascending by value, so the smallest score fills slot 1.
			var list = level.UserScores.OrderBy(pair => pair.Value);

			// All slots are hidden first so that any slot left without a qualifying friend stays
			// hidden.
			ScoreFB1.gameObject.SetActive(false);
			ScoreFB2.gameObject.SetActive(false);
			ScoreFB3.gameObject.SetActive(false);
			ScoreFB4.gameObject.SetActive(false);
			ScoreFB5.gameObject.SetActive(false);

			int i = 0;

			foreach(var value in list)
			{
				// Only users in the friends dictionary with a nonzero score take a slot; others
				// don't advance the counter.
				if(FacebookManager.friends.ContainsKey(value.Key))
				{
					if(value.Value != 0)
					{
						i++;
						// Example: scores {a:0, b:30, c:12} put c in slot 1 and b in slot 2, and a
						// is skipped; a sixth qualifying friend ends the method.
						if(i == 1)
							ScoreFB1.SetFields(FacebookManager.friends[value.Key].userName, value.Value, FacebookManager.friends[value.Key].texture);
						else if(i == 2)
							ScoreFB2.SetFields(FacebookManager.friends[value.Key].userName, value.Value, FacebookManager.friends[value.Key].texture);
						else if(i == 3)
							ScoreFB3.SetFields(FacebookManager.friends[value.Key].userName, value.Value, FacebookManager.friends[value.Key].texture);
						else if(i == 4)
							ScoreFB4.SetFields(FacebookManager.friends[value.Key].userName, value.Value, FacebookManager.friends[value.Key].texture);
						else if(i == 5)
							ScoreFB5.SetFields(FacebookManager.friends[value.Key].userName, value.Value, FacebookManager.friends[value.Key].texture);
						else
							return;
					}
				}
			}
		}
		else
			gameObject.SetActive(false);
	}
}
