/*
 * Shows the in-game counters during play only: fish collected against the level maximum, such as
 * "2/5", and the plankton count. Outside play the labels keep their last text, and the pause
 * button is passed to the HUD director.
 */
using UnityEngine;

public class MainPlayPanel : MonoBehaviour
{

	private GameManager gameManager;
	public GameObject ButtonOpen;
	public UILabel LabelStars;
	public UILabel LabelPlacton;
	
	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;
	}

	// Update is called once per frame
	private void Update () {
		if(gameManager.GameState == Structs.GameState.Play)
		{
			LabelStars.text = gameManager.GameplayDirector.FishesRecolected + "/" + gameManager.CurrentLevel.numFishesMax ;
			LabelPlacton.text = gameManager.GameplayDirector.PlactonRecolected.ToString();
		}
	}

	public void OnPause()
	{
		gameManager.GameplayDirector.GameplayHUDDirector.OnPause();
	}


}
