/*
 * A collectible fish that waits in a bubble until the player touches it. It then joins the
 * gameplay director's fish list, drops its bubble and stops colliding with the player. It also
 * fires ExternalEvent on each object in ExternalEvents. While active and in Play, it follows the
 * player in a line and faces the player, until DeadFish removes it.
 */
using UnityEngine;

public class LittleFish : MonoBehaviour {

	private GameManager gameManager;
	
	private GameObject target;
	private Vector3 targetPosition;
	private Vector3 targetDirection;
	private Structs.PlayerOrientation orientation;
	private Vector3 velocityFinal;
	private Vector3 velocityActual;
	private SphereCollider sphereCollider;
	
	/// <summary>
	/// This fish's slot in the following line, read from FishesRecolected right after the director
	/// adds it.
	/// </summary>
	private int numFish;
	
	public bool IsActive;
	public tk2dSprite spriteBubble;
	public tk2dSprite spriteFish;
	public tk2dSpriteAnimator animatorFish;
	
	public System.Collections.Generic.List<GameObject> ExternalEvents = new System.Collections.Generic.List<GameObject>();
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		IsActive = false;
		target = gameManager.GameplayDirector.PlayerManager.gameObject;
		sphereCollider = GetComponent<SphereCollider>();
		// The radius is a wide 8 units while the fish waits to be collected, and shrinks to 4 once
		// it follows.
		sphereCollider.radius = 8f;
		animatorFish.Play(gameObject.name + "Idle");
	}
	
	void FixedUpdate()
	{
		if (IsActive && gameManager.GameState == Structs.GameState.Play) {
			Movement();
		}
	}
	
	private void Movement()
	{
		// The slot sits numFish * 10 units behind the player. For example, with numFish 2 and the
		// player facing right, the target is 20 units to the player's left.
		if (gameManager.GameplayDirector.PlayerManager.orientation == Structs.PlayerOrientation.Right) {
			targetPosition = target.transform.position - new Vector3(numFish * 10, 0, 0);
		} else {
			targetPosition = target.transform.position + new Vector3(numFish * 10, 0, 0);
		}
		
		targetDirection = (targetPosition - transform.position).normalized;
		targetDirection = new Vector3(targetDirection.x, targetDirection.y, transform.position.z);
		velocityFinal = targetDirection * 100;
		
		// The fish turns to face the player itself, not its slot.
		float angle = Mathf.Atan2 (target.transform.position.y - transform.position.y, target.transform.position.x - transform.position.x) * Mathf.Rad2Deg;

		if (target.transform.position.x < transform.position.x)
		{
			if (orientation != Structs.PlayerOrientation.Left)
			{
				spriteFish.FlipY = true;
				orientation = Structs.PlayerOrientation.Left;
			}
		}
		else
		{
			if (orientation != Structs.PlayerOrientation.Right)
			{
				spriteFish.FlipY = false;
				orientation = Structs.PlayerOrientation.Right;
			}
		}
		transform.localEulerAngles = new Vector3(0, 0, angle);
		
		// Within 3 units of its slot the target velocity becomes zero, so the fish eases to a stop
		// there.
		if (Vector3.Distance(targetPosition, transform.position) < 3) {
			velocityFinal = Vector3.zero;
		}
		
		// The actual velocity moves toward the target by 5 * deltaTime of the gap each step. It is
		// then scaled by deltaTime and the player's Speed and applied as an immediate velocity
		// change.
		velocityActual = Vector3.Lerp (velocityActual, velocityFinal, Time.deltaTime * 5);
		Vector3 velocity = velocityActual * Time.deltaTime * gameManager.GameplayDirector.PlayerManager.Speed;
		rigidbody.AddForce (velocity, ForceMode.VelocityChange);
	}
	
	void OnCollisionEnter(Collision other) {
		// The IsActive check makes collection happen only once per fish.
		if (!IsActive && other.gameObject.CompareTag("Player")) {
			gameManager.GameplayDirector.AddFish(this);
			numFish = gameManager.GameplayDirector.FishesRecolected;
			IsActive = true;
			animatorFish.Play(gameObject.name + "Swiming");
			StartCoroutine(gameManager.FadeOut(spriteBubble, 1.0f, true));
			// The bubble is moved to the fish's parent, so it fades out in place while the fish
			// swims away.
			spriteBubble.transform.parent = transform.parent;
			sphereCollider.radius = 4f;
			SoundManager.Instance.PlaySound(SoundsBank.Instance.PickFish);
			
			Physics.IgnoreCollision(collider, gameManager.GameplayDirector.PlayerManager.collider);
			
			foreach (var item in ExternalEvents) {
				item.SendMessage("ExternalEvent");
			}
		}
	}
	
	public void DeadFish() {
		// Hits are ignored while the player is flashing.
		if (!gameManager.GameplayDirector.PlayerManager.isFlashing) {
			gameManager.SoundManager.PlayClip(SoundsBank.Instance.Ouch2);
			StartCoroutine(gameManager.FadeOut(spriteFish, 1.0f, true));
			GetComponent<SphereCollider>().enabled = false;
			gameManager.GameplayDirector.RemoveFish(this);
		}
	}
}
