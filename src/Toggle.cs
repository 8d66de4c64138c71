/*
 * Works as a floor switch the player stands on. ActivateDoor acts only while the player is in the
 * trigger: it opens the linked door if one is set, plays a sound, moves the switch down and back
 * up, and sends ExternalEvent to each listed object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Toggle : MonoBehaviour {

	private GameManager gameManager;

	public Door Door;
	/// <summary>
	/// This is set while the player is inside the trigger and cleared on exit; ActivateDoor does
	/// nothing while it is false.
	/// </summary>
	public bool IsPezioOver;
	public GameObject Switch;
	public List<GameObject> ExternalEvents = new List<GameObject>();

	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;	
	}

    // Update is called once per frame
    private void Update()
    {

    }

	public void ActivateDoor()
	{
		if(IsPezioOver)
		{
			if(Door != null)
			{
				Door.Activate(true);
			}

            SoundManager.Instance.PlaySound(SoundsBank.Instance.OpenSwith, false, 1);

			// Moves the switch in local space to y -3.46 over 1.5 seconds; on completion, UpSwitch
			// returns it to y 3.46 over 0.5 seconds.
			iTween.MoveTo(Switch, iTween.Hash("position", new Vector3(3.13f, -3.46f, 0), "time",1.5f, 
                    								"looptype", iTween.LoopType.none, "oncompletetarget", gameObject, 
                    								"oncomplete", "UpSwitch",
                    								"easetype", iTween.EaseType.easeOutExpo, "islocal" , true));

			//Externals events
			foreach (GameObject go in ExternalEvents)
			{
				// Each activation sends the event again, so a receiver that flips its state, such
				// as Torch, flips back on a second press.
				go.SendMessage("ExternalEvent");
			}
		}
	}

	private void UpSwitch()
	{
		iTween.MoveTo(Switch, iTween.Hash("position", new Vector3(3.13f, 3.46f, 0), "time",0.5f, 
                    								"looptype", iTween.LoopType.none, 
                    								"easetype", iTween.EaseType.easeInExpo, "islocal" , true));

	}

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			IsPezioOver = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			IsPezioOver = false;
		}
	}
}
