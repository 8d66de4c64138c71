using UnityEngine;

public class EnemyShootParticle : MonoBehaviour {
	
	public Vector3 Direction;
	public bool isShoot;
	public float Speed;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Moves along Direction at Speed, scaled by 100 as the fish scale their swim direction.
		if (isShoot)
			transform.localPosition += Direction * Speed * 100 * Time.deltaTime;
	}
	
	void OnCollisionEnter(Collision other) {
		// Any collision destroys the shot; the effect depends on the tag of what it hit.
		Instantiate(ParticlesBank.Instance.EnemyShootExplosion, transform.position, Quaternion.identity);
		SoundManager.Instance.PlaySound(SoundsBank.Instance.PlasmaHit);
		Destroy(gameObject);
		if (other.gameObject.CompareTag("Player")) {
			GameManager.Instance.GameplayDirector.PlayerManager.DoDamage();
		} else if (other.gameObject.CompareTag("UglyEnemy")) {
			other.gameObject.GetComponent<UglyFish>().DeadFish();
		} else if (other.gameObject.CompareTag("LittleFish")) {
			other.gameObject.GetComponent<LittleFish>().DeadFish();
		}
	}
	
	public void Shoot(Vector3 dir, float speed)
	{
		isShoot = true;
		Direction = dir;
		Speed = speed;
		
		// Detaches from the turret so the shot no longer follows the turret's rotation.
		transform.parent = transform.parent.parent;
	}
}
