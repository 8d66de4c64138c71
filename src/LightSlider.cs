/*
 * Drains the light meter during play and eases the displayed slider toward it. A battery refills
 * the meter to 100, and the battery count, light level and related values are saved to
 * PlayerPrefs.
 */
using System;
using UnityEngine;

public class LightSlider : MonoBehaviour {

	private GameManager gameManager;
	private UISlider slider;
	public UILabel LabelBateries;
	
	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;
		slider = GetComponent<UISlider>();
	}

	// Update is called once per frame
	private void Update () {
		if( gameManager.GameState == Structs.GameState.Play && gameManager.LightPercentTotal > 0)
		{
			// The meter drains at 0.06 per second, so a full 100 lasts about 1667 seconds of play.
			gameManager.LightPercentTotal -= Time.deltaTime * (0.06f); 
		}

		// Each frame the displayed value moves a fraction deltaTime of the remaining gap. The
		// slider takes values from 0 to 1, hence the division by 100.
		gameManager.LightPercentCurrent = Mathf.Lerp (gameManager.LightPercentCurrent, gameManager.LightPercentTotal, Time.deltaTime);
		slider.value = gameManager.LightPercentCurrent / 100;
		LabelBateries.text = gameManager.NumBateries.ToString();
	}

	public void OnUseBatery()
	{
		if(gameManager.NumBateries > 0 )
		{
			if(gameManager.GameState == Structs.GameState.Play || gameManager.GameState == Structs.GameState.SelectLevel)
			{
				gameManager.NumBateries --;
				gameManager.LightPercentTotal = 100; 
				PlayerPrefs.SetInt("NumBateries", gameManager.NumBateries);
				PlayerPrefs.SetFloat("LightPercent", gameManager.LightPercentTotal);

				if(gameManager.NumBateries == 0)
				{
					// This is seconds since midnight, so 13:05:20 gives 47120; it is recorded only
					// when the last battery is used.
					gameManager.lastTimeBattery = ((DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60) + DateTime.Now.Second);
					PlayerPrefs.SetFloat("LastTimeBattery", gameManager.lastTimeBattery);
				}

				gameManager.BateriasNoActualizadas--;
				PlayerPrefs.SetInt("BateriasNoActualizadas", gameManager.BateriasNoActualizadas);

				StartCoroutine(gameManager.ActualizarPilaBaterias());
			}
		}
	}
}
