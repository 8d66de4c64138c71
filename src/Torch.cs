using UnityEngine;

/// <summary>
/// Torch turned on and off by ExternalEvent. IsActive set in the Inspector gives the starting
/// state.
/// </summary>
public class Torch : MonoBehaviour {

	private GameManager gameManager;

	public GameObject ParticleFire;
	public Light TorchLight;
	public bool IsActive;


	// Use this for initialization
	private void Start () {
		ParticleFire.SetActive(IsActive);
	}

	// Update is called once per frame
	private void Update () {

	}

	/// <summary>
	/// Reached through SendMessage, which is why it can stay private.
	/// </summary>
	private void ExternalEvent()
	{
		IsActive = !IsActive;
		ParticleFire.SetActive(IsActive);
	}
}
