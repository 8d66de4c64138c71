/*
 * Holds the shared sound clips on a persistent object and exposes them through a static Instance
 * that Awake sets.
 */
using UnityEngine;

public class SoundsBank : MonoBehaviour {
    private static SoundsBank instance;
	public static SoundsBank Instance{
		get { return instance; }	
	}
	
	public AudioClip LogoBellera;
	public AudioClip MainTheme;
	public AudioClip MainMenu;
	public AudioClip OpenPanel;
	public AudioClip TicBomb;
	public AudioClip Explossion;
	public AudioClip PickStar;
	public AudioClip PickPlacton;
	public AudioClip PickPollution;
	public AudioClip PickFish;
	public AudioClip EndLevel;
	public AudioClip OpenSwith;
    public AudioClip CloseDoor;
	public AudioClip AnguilaElectric;
	public AudioClip HighTension;
	public AudioClip ZasAttack;
    public AudioClip Ouch;
    public AudioClip Ouch2;
    public AudioClip PlasmaHit;
    public AudioClip PlasmaShoot;

    // Use this for initialization
    void Awake () {
        DontDestroyOnLoad(this.gameObject);
        // Instance stays null until this bank's prefab is created in GameManager.Awake.
        instance = GetComponent<SoundsBank>();
    }
}
