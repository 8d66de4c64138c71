/*
 * Controls an enemy fish that waits until it is started, either by a clear line of sight to the
 * player within Range or by ExternalEvent. It then chases the player with physics forces, dropping
 * a breadcrumb each second. On touching the player or a LittleFish, when the player is
 * conch-protected, or when the game leaves both Play and Pause, it walks the breadcrumbs back in
 * reverse and goes idle. UglyFishFollowing counts the fish that are chasing and drives the shared
 * tension track, and DeadFish stops the fish for good.
 */
using System.Collections.Generic;
using Structs;
using UnityEngine;

public class UglyFish : MonoBehaviour {

	public bool ActivateByRango;
	public bool ActivateByExternal;
	public float Range = 30f;
	public float Speed = 0.5f;

	private GameManager gameManager;
	private GameObject target;
	private tk2dSprite sprite;
	private tk2dSpriteAnimator animator;
	private bool isDead;
	private bool following;
	private Vector3 targetPosition;
	private Vector3 targetDirection;
	private PlayerOrientation orientation;
	/// <summary>
	/// velocityFinal is the intended swim velocity and velocityExtra the sum pushed in by currents;
	/// velocityActual eases toward their total.
	/// </summary>
	private Vector3 velocityFinal;
	private Vector3 velocityActual;
	private Vector3 velocityExtra;
	private PlayerState State;
	/// <summary>
	/// Positions are saved once per second while chasing, and idReturnPath walks them backwards on
	/// the way back.
	/// </summary>
	private List<Vector3> returnPath;
	private int idReturnPath;
	private bool isReturnPath;
	private Transform originTransform;
	private bool originSpriteFlip;
	private float timeSavePath;
	private float totalTimeSavePath;
	/// <summary>
	/// Sound channel of the looping tension track, shared by every fish: the first fish to chase
	/// starts the track and the last one to stop fades it.
	/// </summary>
	private static int channelHighTension;

	// Use this for initialization
	private void Start ()
	{
		gameManager = GameManager.Instance;
		sprite = GetComponent<tk2dSprite>();
		animator = GetComponent<tk2dSpriteAnimator>();
		target = gameManager.GameplayDirector.PlayerManager.gameObject;
		State = PlayerState.Idle;
		isReturnPath = false;
		isDead = false;
		CreateTrigger();
	}

	private void CreateTrigger()
	{
		// OnTriggerEnter reacts to this sphere of radius Range; changing Range after Start does
		// not resize it.
		var sc = gameObject.AddComponent<SphereCollider>();
		sc.radius = Range;
		sc.isTrigger = true;
	}

	// Update is called once per frame
	private void FixedUpdate ()
	{
		if(!isDead)
		{
			if(following && gameManager.GameState != GameState.Pause)
			{
				Movement();
			}
			else
			{
				// Only range-started fish look for the player, and only while they are idle during
				// Play.
				if(gameManager.GameState == GameState.Play && ActivateByRango && !following)
				{
					targetDirection = (target.transform.position - transform.position).normalized;
                	RaycastHit hit;
					var mask = (1 << 11) | (1 << 12);


                	// The ray stops at the nearest collider on layers 11 or 12, so anything on
                	// those layers in the way hides the player; no hit, or a hit beyond Range,
                	// does nothing.
                	if (Physics.Raycast (transform.position, targetDirection, out hit, Mathf.Infinity, mask))
                	{
						if(hit.collider.gameObject.CompareTag("Player") && hit.distance <= Range)
						{
							ExternalEvent();
						}
						else
						{
							if(hit.collider.gameObject.CompareTag("DoorBlack") && hit.distance <= Range)
							{
								// A black door seen within Range is opened even though the fish
								// itself stays idle.
								hit.collider.GetComponent<Door>().Activate(true);
							}
						}
                	}
				}	
			}	
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if(!isDead)
		{
			if(collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("LittleFish"))
			{
				if(gameManager.GameplayDirector.PlayerManager.State != PlayerState.Dead)
				{
					// This guard makes the counter drop once per chase; a fish that is already
					// returning still deals damage.
					if(following && !isReturnPath)
					{
						ActivateReturn();
					}

					if(collision.gameObject.CompareTag("Player"))
					{
						gameManager.GameplayDirector.PlayerManager.DoDamage();
					}
					else if(collision.gameObject.CompareTag("LittleFish"))
					{
						collision.gameObject.GetComponent<LittleFish>().DeadFish();
					}

					//Atack Effect
					gameManager.SoundManager.PlayClip(SoundsBank.Instance.ZasAttack, false);
					// The effect spawns at the victim, the player or a LittleFish.
					Instantiate(ParticlesBank.Instance.UglyAttack, collision.gameObject.transform.position, Quaternion.identity);
					animator.Play("UglyFishIdle");
				}
			}
		}
	}

	void OnTriggerEnter( Collider other )
	{
		if(!isDead)
		{

			if(following && other.collider.gameObject.CompareTag("DoorBlack"))
			{
				// Here the Door component is read from the trigger collider's parent, while the
				// raycast path reads it from the hit collider itself.
				other.collider.transform.parent.GetComponent<Door>().Activate(true);
			}
		}
	}

    private void OnTriggerStay(Collider other)
    {
		if(!isDead)
		{
			if(ActivateByRango && !following && other.collider.gameObject.CompareTag("Player"))
			{
				targetDirection = (target.transform.position - transform.position).normalized;
                RaycastHit hit;
                if (Physics.Raycast (transform.position, targetDirection, out hit))
                {
                    if(hit.collider.gameObject.CompareTag("Player"))
                    {
                    }
                }

			}
		}
    }

	/// <summary>
	/// Starts the chase and clears the path from any earlier chase. The first fish to start chasing
	/// begins the tension loop. A fish already chasing or returning ignores it.
	/// </summary>
	private void ExternalEvent()
	{
		if(!isDead && !following)
		{
			following = true;
			animator.Play("UglyFishSwim");
			timeSavePath = 0;
			totalTimeSavePath = 0;
			returnPath = new List<Vector3>();
			gameManager.GameplayDirector.UglyFishFollowing++;

			if(gameManager.GameplayDirector.UglyFishFollowing == 1)
			{
				channelHighTension = SoundManager.Instance.PlaySound(SoundsBank.Instance.HighTension, true, 0.7f);
			}
		}
	}

	public void AddVelocityExtra(Vector3 vel)
	{
		// A current adds its vector on entry and subtracts the same vector on exit, so the extra
		// velocity nets to zero once the fish leaves.
		velocityExtra += vel;
	}

	/// <summary>
	/// Lowers the following counter only when the fish was chasing; ActivateReturn has already
	/// lowered it for a returning fish.
	/// </summary>
	public void DeadFish()
	{
		if(following && !isReturnPath)
		{
			gameManager.GameplayDirector.UglyFishFollowing--;
			if(gameManager.GameplayDirector.UglyFishFollowing == 0)
			{
				SoundManager.Instance.SetVolume(channelHighTension, 0f, 0.5f);
			}
		}
		following = false;
		animator.Play("UglyFishDead");
		isDead = true;
		// Disabling the capsule collider stops any further collision contacts with the dead fish.
		GetComponent<CapsuleCollider>().enabled = false;
	}

	//Movement
	private void Movement()
	{
		if(isReturnPath)
		{
			if(returnPath.Count > 0)
			{
				// Breadcrumbs are visited newest first. Within 5 units the next older one becomes
				// the target, and passing index 0 ends the return.
				targetPosition = returnPath[idReturnPath];

				if(Vector3.Distance(gameObject.transform.position, targetPosition) < 5 )
				{
					idReturnPath--;
					
					if(idReturnPath < 0)
					{
						DesactivateReturn();
					}
				}
				
			}
			else
			{
				// A chase shorter than one second leaves no breadcrumbs, so the return ends at
				// once.
				DesactivateReturn();
			}
		}
		else
		{

			// Outside Play the previous target is kept, so the fish keeps heading for the last
			// player position it took.
			if(gameManager.GameState == GameState.Play)
			{
				targetPosition = target.transform.position;
			}

		}
		
		targetDirection = (targetPosition - transform.position).normalized;	
		
		// z is dropped so the fish stays in its plane.
		targetDirection = new Vector3(targetDirection.x, targetDirection.y, 0);
 		
  		// Fixed swim speed. Speed scales it further down.
  		velocityFinal = targetDirection * 100;
  	
		// Turns the sprite toward the target; a target up and to the left along (-1, 1) gives 135
		// degrees. FlipY keeps the sprite upright when facing left, and orientation stops the flip
		// being reset every step.
		float AngleRad = Mathf.Atan2(targetPosition.y - transform.position.y, targetPosition.x - transform.position.x);
        float AngleDeg = Mathf.Rad2Deg * AngleRad;
        if(targetPosition.x < transform.position.x)
        {
        	if(orientation != PlayerOrientation.Left)
        	{
        		sprite.FlipY = true;
        		orientation = PlayerOrientation.Left;
        	}
        }
        else
        {
			if(orientation != PlayerOrientation.Right)
        	{
				sprite.FlipY = false;
				orientation =  PlayerOrientation.Right;
			}
        }
        transform.localEulerAngles = new Vector3(0, 0, AngleDeg);
        
		// Each step this eases by a fraction deltaTime of the gap, which is 2 percent at Unity's
		// default 0.02 second fixed step.
		velocityActual = Vector3.Lerp(velocityActual, velocityFinal + velocityExtra, Time.deltaTime);

		// The result is added as a velocity change on every step, so at full swim speed with Speed
		// 0.5 and a 0.02 second step, 100 × 0.02 × 0.5 adds 1 unit per second each step.
		Vector3 velocity = velocityActual * Time.deltaTime * Speed;
		rigidbody.AddForce(velocity, ForceMode.VelocityChange);



  		if(!isReturnPath && following)
  		{
  			timeSavePath += Time.deltaTime;
  			totalTimeSavePath += Time.deltaTime;

  			// timeSavePath restarts after each save, giving one point per second, so a 4.5 second
  			// chase leaves four points.
  			if(timeSavePath >= 1)
  			{
  				returnPath.Add(gameObject.transform.position);
  				timeSavePath = 0;
  			}

  			// Because && binds tighter than ||, the fish turns back when the player is
  			// conch-protected or when the game is in neither Play nor Pause.
  			if(gameManager.GameplayDirector.PlayerManager.State == PlayerState.ConchProtected || gameManager.GameState != GameState.Play && gameManager.GameState != GameState.Pause)
  			{
  				ActivateReturn();
  			}
  				
  		}
	}

	public void ActivateReturn()
	{
		isReturnPath = true;
		// The return starts at the newest breadcrumb; with none it is -1, and Movement ends the
		// return on the next step.
		idReturnPath = returnPath.Count -1;
		gameManager.GameplayDirector.UglyFishFollowing--;

		if(gameManager.GameplayDirector.UglyFishFollowing == 0)
		{
			SoundManager.Instance.SetVolume(channelHighTension, 0f, 0.5f);
		}
	}

	private void DesactivateReturn()
	{
		isReturnPath = false;
		// Clearing following lets range detection or ExternalEvent start a new chase from wherever
		// the return ended.
		following = false;
		animator.Play("UglyFishIdle");
	}

	#region "Gizmos"
	void OnDrawGizmos(){
		// Draws the activation Range in the editor.
		Gizmos.DrawWireSphere(transform.position, Range);
	}
	#endregion
}
