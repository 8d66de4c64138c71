/*
 * Holds the particle prefabs for gameplay effects and exposes them through a static Instance that
 * its own Awake sets, so Instance stays null until the bank prefab is created.
 */
using UnityEngine;

public class ParticlesBank : MonoBehaviour {
    private static ParticlesBank instance;
	public static ParticlesBank Instance{
		get { return instance; }	
	}
	
	public GameObject PickupStars;
	public GameObject PickupPlacton;
	public GameObject PickupPollution;
	public GameObject BombExplosion;
	public GameObject AnguilaElectric;
	public GameObject UglyAttack;
	public GameObject EnemyShoot;
    public GameObject EnemyShootExplosion;

    // Use this for initialization
    void Awake () {
		instance = GetComponent<ParticlesBank>();
    }
}
