/*
 * An enemy that stays idle until it is activated, either by seeing the player within Range during
 * Play or by ExternalEvent, which LittleFish sends by name. Once active, it turns toward the
 * player each physics step and cycles through two timed phases that share inTime. In the
 * recharging phase, the particle from LoadShoot grows at ShootPos until DoShoot fires it at the
 * player. In the waiting phase, it counts down to the next LoadShoot. The timers advance only
 * during Play. Touching the enemy damages the player or kills a LittleFish.
 */
using UnityEngine;

public class EnemyShoot : MonoBehaviour {

	private GameManager gameManager;
	private GameObject target;
	
	public bool ActivateByRango;
	public bool ActivateByExternal;
	
	public float Range = 30f;
	public float Speed = 0.5f;
	public float TimeWaiting = 5.0f;
	public float TimeRecharging = 5.0f;
	
	public GameObject ShootPos;
	public GameObject ShootParticle;
	
	private tk2dSprite sprite;
	private tk2dSpriteAnimator animator;
	private bool isActivate;
	private bool isWaiting;
	/// <summary>
	/// After activation, at most one of isWaiting and isRecharging is true, and inTime counts
	/// seconds within whichever phase is current.
	/// </summary>
	private bool isRecharging;
	
	private Vector3 targetPosition;
	private Vector3 targetDirection;
	private Structs.PlayerOrientation orientation;
	private float inTime;
	
	private Structs.PlayerState State;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		sprite = GetComponent<tk2dSprite>();
		animator = GetComponent<tk2dSpriteAnimator>();
		target = gameManager.GameplayDirector.PlayerManager.gameObject;
		
		State = Structs.PlayerState.Idle;
		isActivate = false;
		isWaiting = false;
		isRecharging = false;
		inTime = 0.0f;
		
		CreateTrigger();
	}
	
	private void CreateTrigger()
	{
		SphereCollider col = gameObject.AddComponent<SphereCollider>();
		// The trigger radius equals Range, so the sphere covers the same distance the sight check
		// accepts.
		col.radius = Range;
		col.isTrigger = true;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
		// Once activated, the enemy keeps tracking the player in every game state except Pause.
		// Before that, it looks for the player only during Play.
		if (isActivate && gameManager.GameState != Structs.GameState.Pause)
		{
			Movement();
		}
		else if (gameManager.GameState == Structs.GameState.Play && ActivateByRango && !isActivate)
		{
			targetDirection = (target.transform.position - transform.position).normalized;
			
			RaycastHit hit;
			int layerShield = 1 << 11;
			int layerLaser = 1 << 12;
			// Only the two layers in this mask are tested. The player must be the first thing hit
			// on them, and the hit must be no farther than Range.
			int layerMask = layerShield | layerLaser;
			
			if(Physics.Raycast(transform.position, targetDirection, out hit, Mathf.Infinity, layerMask) && hit.collider.gameObject.CompareTag ("Player") && hit.distance <= Range)
			{
				ExternalEvent();
			}
		}
		
		if (isWaiting && gameManager.GameState == Structs.GameState.Play)
		{
			inTime += Time.fixedDeltaTime;
			if (inTime >= TimeWaiting)
			{
				inTime = 0.0f;
				isWaiting = false;
				isRecharging = true;
				// Each new phase length is drawn between 3 and 8 seconds. Only the first charge
				// uses the inspector value of TimeRecharging.
				TimeRecharging = Random.Range(3f, 8f);
				LoadShoot();
			}
		}
		else if (isRecharging && gameManager.GameState == Structs.GameState.Play)
		{
			inTime += Time.fixedDeltaTime;
			if (inTime >= TimeRecharging)
			{
				inTime = 0.0f;
				isWaiting = true;
				isRecharging = false;
				TimeWaiting = Random.Range(3f, 8f);
				DoShoot();
			}
			else
			{
				// The charge particle scales with progress. For example, 3 seconds into a 6 second
				// charge gives 3 * 5 / 6 = 2.5, and the scale reaches 5 at the end.
				ShootParticle.GetComponent<ParticleScaler>().UpdateScale(inTime * 5 / TimeRecharging);
			}
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("LittleFish")) {
			// Nothing is hurt once the player is already dead.
			if (gameManager.GameplayDirector.PlayerManager.State != Structs.PlayerState.Dead) {
				
				if (collision.gameObject.CompareTag("Player"))
					gameManager.GameplayDirector.PlayerManager.DoDamage();
				else if (collision.gameObject.CompareTag("LittleFish"))
					collision.gameObject.GetComponent<LittleFish>().DeadFish();
				
				// The attack sound and particles play for both a damaged player and a killed
				// LittleFish.
				gameManager.SoundManager.PlayClip(SoundsBank.Instance.ZasAttack);
				Instantiate(ParticlesBank.Instance.UglyAttack, collision.gameObject.transform.position, Quaternion.identity);
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if (ActivateByRango && !isActivate)
		{
			if (other.collider.gameObject.CompareTag("Player"))
			{
				targetDirection = (target.transform.position - transform.position).normalized;
				
				RaycastHit hit;
				
				if(Physics.Raycast(transform.position, targetDirection, out hit) && hit.collider.gameObject.CompareTag ("Player"))
				{
					
				}
			}
		}
	}
	
	void ExternalEvent()
	{
		// The guard makes repeated calls do nothing. The first call starts with a charge, so the
		// first shot fires after TimeRecharging seconds.
		if (!isActivate)
		{
			isActivate = true;
			isRecharging = true;
			inTime = 0.0f;
			LoadShoot();
		}
	}
	
	private void LoadShoot()
	{
		Debug.Log("load shoot");
		// Each charge creates a new particle parented to the enemy at ShootPos. Shoot later
		// detaches it, so this field always holds the latest shot.
		ShootParticle = Instantiate(ParticlesBank.Instance.EnemyShoot, Vector3.zero, Quaternion.identity) as GameObject;
		ShootParticle.transform.parent = gameObject.transform;
		ShootParticle.transform.localPosition = ShootPos.transform.localPosition;
	}
	
	private void DoShoot()
	{
		Debug.Log("shoot");
		// The aim is taken from ShootPos's world position rather than the enemy's centre. The
		// random speed is multiplied by 100 inside the particle.
		Vector3 shootDirection = (target.transform.position - ShootPos.transform.position).normalized;
		targetDirection = new Vector3(shootDirection.x, shootDirection.y, ShootPos.transform.position.z);
		
		float speed = Random.Range(0.6f, 1.3f);
		
		ShootParticle.GetComponent<EnemyShootParticle>().Shoot(shootDirection, speed);
		SoundManager.Instance.PlaySound(SoundsBank.Instance.PlasmaShoot);
	}
	
	private void Movement()
	{
		targetPosition = target.transform.position;
		
		targetDirection = (targetPosition - transform.position).normalized;
		targetDirection = new Vector3(targetDirection.x, targetDirection.y, transform.position.z);
		float angle = Mathf.Atan2 (targetPosition.y - transform.position.y, targetPosition.x - transform.position.x) * Mathf.Rad2Deg;
		
		if (targetPosition.x < transform.position.x)
		{
			// The sprite flips vertically so it stays upright when turned past 90 degrees.
			// ShootPos's local y is mirrored to follow the flipped art, and the orientation check
			// limits the mirroring to once per side change.
			if (orientation != Structs.PlayerOrientation.Left)
			{
				sprite.FlipY = true;
				orientation = Structs.PlayerOrientation.Left;
				ShootPos.transform.localPosition = new Vector3(ShootPos.transform.localPosition.x, -ShootPos.transform.localPosition.y, ShootPos.transform.localPosition.z);
			}
		}
		else
		{
			if (orientation != Structs.PlayerOrientation.Right)
			{
				sprite.FlipY = false;
				orientation = Structs.PlayerOrientation.Right;
				ShootPos.transform.localPosition = new Vector3(ShootPos.transform.localPosition.x, -ShootPos.transform.localPosition.y, ShootPos.transform.localPosition.z);
			}
		}
		transform.localEulerAngles = new Vector3(0, 0, angle);
		
		if (isRecharging)
			ShootParticle.transform.localPosition = ShootPos.transform.localPosition;
	}
	
	void OnDrawGizmos()
    {
        // Draws the Range sphere in the editor.
        Gizmos.DrawWireSphere (transform.position, Range);
    }
}
