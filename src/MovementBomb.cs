/*
 * A bomb that can loop along a named iTween path, taking TimeToComplete seconds per lap at
 * constant speed. It explodes on touching the player, an UglyEnemy or a LittleFish: it spawns an
 * explosion and sound, destroys itself, and damages or kills what it hit.
 */
using UnityEngine;

public class MovementBomb : MonoBehaviour {

	private GameManager gameManager;
	private tk2dSprite sprite;
	
	public float TimeToComplete;
	private bool isGoToEnd;
	public string PathName;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		sprite = GetComponent<tk2dSprite>();
		
		isGoToEnd = true;
		
		// The path tween starts only when PathName is set; otherwise the bomb stays where it was
		// placed.
		if (!PathName.Equals(string.Empty))
		{
			iTween.MoveTo(
				gameObject,
				iTween.Hash(
					"path", iTweenPath.GetPath(PathName),
					"time", TimeToComplete,
					"easetype", iTween.EaseType.linear,
					"looptype", iTween.LoopType.loop,
					"movetopath", false)
				);
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("UglyEnemy") || collision.gameObject.CompareTag("LittleFish")) {
			Instantiate(ParticlesBank.Instance.BombExplosion, transform.position, Quaternion.identity);
			SoundManager.Instance.PlaySound(SoundsBank.Instance.Explossion);
			// Destroy waits until the end of the frame, so the damage calls below still run.
			Destroy(gameObject);
			if (collision.gameObject.CompareTag("Player")) {
				GameManager.Instance.GameplayDirector.PlayerManager.DoDamage();
			} else if (collision.gameObject.CompareTag("UglyEnemy")) {
				collision.gameObject.GetComponent<UglyFish>().DeadFish();
			} else if (collision.gameObject.CompareTag("LittleFish")) {
				collision.gameObject.GetComponent<LittleFish>().DeadFish();
			}
		}
	}
}
