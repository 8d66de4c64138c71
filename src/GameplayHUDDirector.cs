/*
 * Switches the in-game panels in answer to calls from GameplayDirector and UI buttons. Pause and
 * game-over panels are toggled through ActivatePanel, level end hands the current level to the end
 * panel, and player actions go on to the player manager through the director registered in
 * GameManager.
 */
using UnityEngine;
using Structs;

public class GameplayHUDDirector : MonoBehaviour 
{
	private GameManager gameManager;
	
	public GameObject PausePanel;
	public GameObject GameOverPanel;
	public LevelEndPanel EndedPanel;
	public GameObject TutorialPanel;
	
	private void Start()
	{
		this.gameManager = GameManager.Instance;
	}
	
	public void OnGameOver()
	{
		ActivatePanel("GameOver",true);
	}
	
	public void OnGameEnded()
	{
		gameManager.GameState = GameState.LevelEnded;
		EndedPanel.ShowPanel(GameManager.Instance.CurrentLevel);	
	}
	
	public void OnPause()
	{
		// Only the Play state moves to Pause, so a repeated pause request does nothing.
		if(this.gameManager.GameState == GameState.Play)
		{
			ActivatePanel("Pause",true);
	        this.gameManager.GameState = GameState.Pause;
		}
	}
	
	public void OnPlayerAction()
	{
		gameManager.GameplayDirector.PlayerManager.PlayerAction();
	}
	
	#region PANELS
	/// <summary>
	/// Only the named panel takes the activate value and the other is switched off, so
	/// ActivatePanel("Pause", true) also hides GameOver; any other name hides both.
	/// </summary>
	public void ActivatePanel(string panel, bool activate)
	{
		if(panel.Equals("GameOver"))
			GameOverPanel.SetActive(activate);
		else
			GameOverPanel.SetActive(false);
			
		if(panel.Equals("Pause"))
			PausePanel.SetActive(activate);
		else
			PausePanel.SetActive(false);
			
		
	}
	
	#endregion PANELS
}
