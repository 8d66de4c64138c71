using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a click to every listed switch. Only switches with the player over them react.
/// </summary>
public class ToggleManager : MonoBehaviour {

	private GameManager gameManager;

    public List<Toggle> listToggle;

	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;	
	}

	// Update is called once per frame
	private void Update () {

	}

	public void ToggleClick()
	{
        foreach( Toggle toggle in listToggle)
        {
            if(toggle.IsPezioOver)
            {
                // ActivateDoor checks IsPezioOver again, so the check here only skips the call.
                toggle.ActivateDoor();
            }
        }
	}
}
