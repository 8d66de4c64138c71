/*
 * Works as a collectible: when the player enters its trigger, it removes itself, spawns pickup
 * particles and plays a sound at its spot, and sends ExternalEvent to every object in
 * ExternalEvents.
 */
using System.Collections.Generic;
using UnityEngine;

public class Star : MonoBehaviour
{

	private GameManager gameManager;
	public List<GameObject> ExternalEvents = new List<GameObject>();	
	// Use this for initialization
	private void Start ()
	{
		gameManager = GameManager.Instance;	
	}

	// Update is called once per frame
	private void Update ()
	{

	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			// Destroy takes effect at the end of the frame, so the lines below still run and
			// transform.position is still valid.
			Destroy(gameObject);

			//Pickup start
			Instantiate(ParticlesBank.Instance.PickupStars, transform.position, Quaternion.identity);
			SoundManager.Instance.PlaySound(SoundsBank.Instance.PickStar, false, 1);
			
			foreach (GameObject go in ExternalEvents)
			{
				go.SendMessage("ExternalEvent");
			}
		}
	}
}
