/*
 * Acts as a water current that ExternalEvent switches on and off. While on, it gives the player
 * and UglyFish a steady extra velocity along Direction, added on entry and taken back on exit. It
 * also pushes CourseAffect rigidbodies in pulses that switch on and off every one to three
 * seconds. listCollider tracks what is inside, so switching the current off can take back extra
 * velocity that is still applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class Watercourse : MonoBehaviour {

	private GameManager gameManager;

	public Vector2 Direction;
	public bool IsPlayerOver;
	public List<Rigidbody> listBody;
	public List<Collider> listCollider;
	public GameObject Particle;

	public bool IsActive;
    private float timeToForce;
    private bool doForce;
    private float randWait;

	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;	
		Particle.SetActive(IsActive);
        timeToForce = 0f;
        randWait = 0;
        // The trigger is enabled only while the current is active, so an inactive current detects
        // nothing.
        collider.enabled = IsActive;
	}

    private void FixedUpdate()
    {
        if(IsActive)
        {
            timeToForce += Time.fixedDeltaTime;

            // randWait starts at 0, so the first physics step turns the push on and picks a random
            // span of 1 to 3 seconds; each later span flips it again.
            if(timeToForce >= randWait)
            {
                timeToForce = 0;
                randWait = Random.Range(1f, 3f);
                doForce = !doForce;
            }

            if(doForce)
            {
                foreach(Rigidbody body in listBody)
                {
                    if(body != null)
                    {
                        // Direction/10 is added as a velocity change on every physics step while
                        // the pulse lasts, so Direction (5, 0) adds 0.5 to x velocity per step.
                        body.AddForce(Direction/10f, ForceMode.VelocityChange);
                    }
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			gameManager.GameplayDirector.PlayerManager.AddVelocityExtra(new Vector3(Direction.x, Direction.y, 0));
			listCollider.Add(other);
		}
		else
		{
			

			if(other.CompareTag("UglyEnemy"))
			{
				other.GetComponent<UglyFish>().AddVelocityExtra(new Vector3(Direction.x, Direction.y, 0));	
				// Tags are checked in the order player, UglyEnemy, CourseAffect; colliders with
				// any other tag are ignored.
				listCollider.Add(other);
			}
			else
			{
				if(other.CompareTag("CourseAffect"))
				{
					listBody.Add(other.rigidbody);
					listCollider.Add(other);
				}
			}
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			gameManager.GameplayDirector.PlayerManager.AddVelocityExtra(new Vector3(-Direction.x, -Direction.y, 0));
			listCollider.Remove(other);
		}
		else
		{
			if(other.CompareTag("UglyEnemy"))
			{
				other.GetComponent<UglyFish>().AddVelocityExtra(new Vector3(-Direction.x, -Direction.y, 0));	
				listCollider.Remove(other);
			}
			else
			{
				if(other.CompareTag("CourseAffect"))
				{
					listBody.Remove(other.rigidbody);
					listCollider.Remove(other);
				}
			}
		}
	}

	private void ExternalEvent()
	{

		IsActive = !IsActive;
		Particle.SetActive(IsActive);
        collider.enabled = IsActive;

        // This runs only on switching off: everything still inside receives the opposite vector so
        // its extra velocity cancels, and both lists are emptied for the next activation.
        if(!IsActive)
        {
            foreach(Collider col in listCollider)
            {
                // Skips what was destroyed while inside the current.
                if(col == null)
                    continue;
                if(col.CompareTag("Player"))
                {
                    gameManager.GameplayDirector.PlayerManager.AddVelocityExtra(new Vector3(-Direction.x, -Direction.y, 0));

                }
                else
                {
                    if(col.CompareTag("UglyEnemy"))
                    {
                        // CourseAffect bodies need no reversal, since their push is applied per
                        // step and stops with IsActive.
                        col.GetComponent<UglyFish>().AddVelocityExtra(new Vector3(-Direction.x, -Direction.y, 0));
                    }
                }
            }

            listBody = new List<Rigidbody>();
            listCollider = new List<Collider>();
        }
	}
}
