/*
 * Shows the HUD tutorial panel the first time the player enters this trigger. When TimeToClose is
 * positive, the panel is hidden that many seconds later; zero or less leaves it open.
 */
using UnityEngine;

public class Tutorial1 : MonoBehaviour {

    public int TimeToClose;
    /// <summary>
    /// This is reset only in Start, so the panel shows once per scene load for this trigger.
    /// </summary>
    private bool IsShowTutorial;

	// Use this for initialization
	private void Start () {
        IsShowTutorial = false;
	}

	// Update is called once per frame
	private void Update () {
	
	}

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player") && !IsShowTutorial)
        {
            IsShowTutorial = true;
            GameManager.Instance.GameplayDirector.GameplayHUDDirector.TutorialPanel.SetActive(true);
            if(TimeToClose > 0)
            {
                Invoke("ClosePanel", TimeToClose);
            }
        }
    }

    private void ClosePanel()
    {
        GameManager.Instance.GameplayDirector.GameplayHUDDirector.TutorialPanel.SetActive(false);
    }
}
