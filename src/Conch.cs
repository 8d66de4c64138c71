/*
 * Shields the player inside the conch. ActivateProtection shrinks the player to 0.2 scale and
 * moves it onto the conch over one second. It then stops the player, turns it to face left, marks
 * it ConchProtected and fades in the protection sprite. DesactivateProtection restores full scale,
 * fades that sprite out and returns the player to its idle animation.
 */
using UnityEngine;

public class Conch : MonoBehaviour {

	private GameManager gameManager;
	
	private tk2dSprite sprite;
	public tk2dSprite spriteProtection;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		// The protection sprite starts fully transparent, so only the fade-in makes it visible.
		spriteProtection.color = new Color(1.0f, 1.0f, 1.0f, 0f);
		sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void ActivateProtection() {
		iTween.ScaleTo (gameManager.GameplayDirector.PlayerManager.gameObject, new Vector3 (0.2f, 0.2f, 1.0f),1.0f);
		iTween.MoveTo (gameManager.GameplayDirector.PlayerManager.gameObject, transform.position,1.0f);
		
		gameManager.GameplayDirector.PlayerManager.StopMovement();
		
		// The player is flipped and rotated by 180 degrees only when it is not already facing
		// left.
		if (gameManager.GameplayDirector.PlayerManager.orientation != Structs.PlayerOrientation.Left)
		{
			gameManager.GameplayDirector.PlayerManager.SetSpriteLeft();
			gameManager.GameplayDirector.PlayerManager.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
		}
		gameManager.GameplayDirector.PlayerManager.State = Structs.PlayerState.ConchProtected;
		
		StartCoroutine(gameManager.FadeIn(spriteProtection, 1.0f));
	}
	
	private void DesactivateProtection() {
		iTween.ScaleTo (gameManager.GameplayDirector.PlayerManager.gameObject, Vector3.one,1.0f);
		StartCoroutine(gameManager.FadeOut(spriteProtection, 1.0f));
		gameManager.GameplayDirector.PlayerManager.AnimateIdle();
	}
}
