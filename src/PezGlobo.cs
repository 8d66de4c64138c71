/*
 * A pufferfish that loops along a named iTween path, turns to face along it, and switches between
 * inflated and deflated animations every 5 seconds. Touching it hurts the player or kills an
 * UglyEnemy or LittleFish only while it is inflated.
 */
using UnityEngine;

public class PezGlobo : MonoBehaviour {

	private GameManager gameManager;
	
	public tk2dSprite spriteFish;
	public tk2dSpriteAnimator animatorFish;
	
	public float TimeToComplete;
	private bool isGoToEnd;
	public string PathName;
	
	private float timeToInflate;
	private bool isInflate;
	
	// Use this for initialization
	void Start () 
	{
		gameManager = GameManager.Instance;
		spriteFish.FlipX = true;
		isGoToEnd = true;
		
		iTween.MoveTo(
			gameObject,
			iTween.Hash(
				"path", iTweenPath.GetPath(PathName),
				"time", TimeToComplete,
				"easetype", iTween.EaseType.linear,
				"looptype", iTween.LoopType.loop,
				"movetopath", false,
				"orientToPath", false)
			);
		
		timeToInflate = 0f;
		isInflate = false;
	}
	
	void Update()
	{
		// Path progress comes from level time. For example, with TimeToComplete 10, 23 seconds in
		// gives 0.3, the point 30% along the path.
		float percent = (Time.timeSinceLevelLoad % TimeToComplete) / TimeToComplete;
		Quaternion rot = Quaternion.LookRotation(iTween.PointOnPath(iTweenPath.GetPath(PathName), percent) - transform.position, transform.TransformDirection(Vector3.up));
		// Only the z and w parts of the look rotation are kept, leaving a turn about the z axis.
		transform.rotation = new Quaternion(0, 0, rot.z, rot.w);
		
		// The sprite is flipped vertically while the z angle is under 270 degrees and unflipped
		// above it.
		if (!spriteFish.FlipY && transform.localEulerAngles.z < 270.0f) {
			spriteFish.FlipY = true;
		} else if (spriteFish.FlipY && transform.localEulerAngles.z > 270.0f) {
			spriteFish.FlipY = false;
		}
		
		//Hincha
		timeToInflate += Time.deltaTime;
		if (timeToInflate > 5.0f) {
			timeToInflate = 0f;
			
			//anim hincha
			if (isInflate) {
				animatorFish.Play("PezGloboDesinfla");
			} else {
				animatorFish.Play("PezGloboHincha");
			}
			
			// The toggle runs after the animation choice, so the first switch after 5 seconds
			// plays the inflate animation.
			isInflate = !isInflate;
		}
		
	
	}
	
	void OnTriggerEnter(Collider collider) 
	{
		// While deflated, the pufferfish passes through targets without effect.
		if (isInflate) {
			if (collider.gameObject.CompareTag("Player") || collider.gameObject.CompareTag("UglyEnemy") || collider.gameObject.CompareTag("LittleFish")) {
				if (collider.gameObject.CompareTag("Player")) {
					GameManager.Instance.GameplayDirector.PlayerManager.DoDamage();
				} else if (collider.gameObject.CompareTag("UglyEnemy")) {
					collider.gameObject.GetComponent<UglyFish>().DeadFish();
				} else if (collider.gameObject.CompareTag("LittleFish")) {
					collider.gameObject.GetComponent<LittleFish>().DeadFish();
				}
				Instantiate(ParticlesBank.Instance.UglyAttack, transform.position, Quaternion.identity);
				SoundManager.Instance.PlaySound(SoundsBank.Instance.Ouch);
			}
		}
	}
}
