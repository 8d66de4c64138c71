/*
 * A bomb that arms when the player enters its Range trigger. Once armed, it plays a looping tick,
 * pulses its colour between white and red, and explodes after TimeExploit seconds. The explosion
 * damages the player only if a raycast on two layers reaches the player within Range.
 */
using UnityEngine;
using System.Collections;

public class ProximityBomb : MonoBehaviour {

	private GameManager gameManager;
	private tk2dSprite sprite;
	private AudioSource audioSource;
	private bool isColorWhite;
	/// <summary>
	/// The length in seconds of one colour sweep.
	/// </summary>
	private float TimeChangeColor = 1.0f;

    public float Range;
    public float TimeExploit;
	
	private bool isActive;
	private float currentTime;
	/// <summary>
	/// The sound channel returned when the tick started, kept so that sound can be stopped later.
	/// </summary>
	private int channelTic;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		sprite = GetComponent<tk2dSprite>();
		audioSource = GetComponent<AudioSource>();
		isColorWhite = true;
		isActive = false;
		CreateTrigger();
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			currentTime += Time.deltaTime;
			if (currentTime >= TimeExploit) {
				Instantiate(ParticlesBank.Instance.BombExplosion, transform.position, Quaternion.identity);
				Destroy (gameObject);
                // The tick loop is stopped before the explosion sound plays.
                SoundManager.Instance.StopChannel(channelTic);
                SoundManager.Instance.PlaySound(SoundsBank.Instance.Explossion);
				
				Vector3 dir = (gameManager.GameplayDirector.PlayerManager.transform.position - transform.position).normalized;
				RaycastHit hit;
				
				int layerShield = 1 << 11;
				int layerLaser = 1 << 12;
				int layerMask = layerShield | layerLaser;
				
				// As with the trigger, only the two layers in the mask are tested, so the player
				// must be the first thing hit on them, within Range.
				if(Physics.Raycast(transform.position, dir, out hit, Mathf.Infinity, layerMask) && hit.collider.gameObject.CompareTag ("Player") && hit.distance <= Range)
				{
					gameManager.GameplayDirector.PlayerManager.DoDamage(SoundsBank.Instance.Ouch);
				}
			}
        }
	}
	
	private void CreateTrigger()
	{
		SphereCollider col = gameObject.AddComponent<SphereCollider>();
		col.radius = Range;
		col.isTrigger = true;
	}
	
	/// <summary>
	/// Each fresh entry restarts the fuse and the tick sound, and starts another colour cycle.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.collider.gameObject.CompareTag("Player")) {
			if (isActive)
				SoundManager.Instance.StopChannel(channelTic);
			isActive = true;
			currentTime = 0f;
			StartCoroutine(ChangeColor());
			channelTic = SoundManager.Instance.PlaySound(SoundsBank.Instance.TicBomb, true);
		}
	}
	
	private IEnumerator ChangeColor() {
		float time = TimeChangeColor;
        while(time >= 0) {
			time -= Time.deltaTime;
			if (isColorWhite)
				sprite.color = Color.Lerp(Color.white, Color.red, time / TimeChangeColor);
			else
            	sprite.color = Color.Lerp(Color.red, Color.white, time / TimeChangeColor);
            yield return null;
        }
		
		isColorWhite = !isColorWhite;
		
		// Each sweep starts the next one, so the pulsing continues until the object is destroyed.
		StartCoroutine(ChangeColor());
	}
	
	void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere (transform.position, Range);
    }
}
