using UnityEngine;

/// <summary>
/// Close button handler for a tutorial panel.
/// </summary>
public class PanelTutorialGame : MonoBehaviour {

	// Use this for initialization
	private void Start () {
	
	}

	// Update is called once per frame
	private void Update () {
	
	}

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
