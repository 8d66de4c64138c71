/*
 * A mine that explodes at once when the player touches its body, or CountDown seconds after the
 * player enters its Range trigger. Exploit damages the player if any collider within Range is
 * tagged Player, then destroys the mine.
 */
using UnityEngine;

public class ProximityMine : MonoBehaviour {

    public float CountDown = 2.0f;
    public float Range = 15.0f;
	
	// Use this for initialization
	void Start () {
        CreateTrigger();
	}
	
	private void CreateTrigger()
	{
        SphereCollider col = gameObject.AddComponent<SphereCollider>();
        col.radius = Range;
        col.isTrigger = true;
	}
	
	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.CompareTag("Player")) {
            Invoke("Exploit", 0);
        }
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.collider.gameObject.CompareTag("Player")) {
            Invoke("Exploit", CountDown);
        }
	}
	
	private void Exploit()
	{
        // The check happens at explosion time, so a player who has left the range by then is not
        // hurt.
        Collider[] hits = Physics.OverlapSphere (transform.position, Range);
        foreach(Collider hit in hits)
        {
            if(hit.CompareTag("Player"))
            {
                GameManager.Instance.GameplayDirector.PlayerManager.DoDamage();
                // Stopping at the first match limits the damage to one hit, even if the player has
                // several colliders in range.
                break;
            }
        }
		Destroy (gameObject);
	}
	
	void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere (transform.position, Range);
    }
}
