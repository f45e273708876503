/*
 * Activates the next helicopter or humvee object from its array, either 13 seconds after start or
 * when reported enemy deaths reach a set count.
 */
using UnityEngine;

public class HeliAfterEnemies : MonoBehaviour {
	int Count;
	int HeliYet;
	int HumveeYet;
	public GameObject[] HeliCopter;
	public GameObject[] Humvee;
	public int heliAfterEnemy;
	public int HumveeAfterEnemy;
	public bool IsHeliAtStart;
	public bool IsHumveeAtStart;

	// Use this for initialization
	void Start () {
		if(IsHeliAtStart){
			Invoke("StartHeli",13);
		}
		if(IsHumveeAtStart){
			Invoke("StartHumvee",13);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
	public void EnemyDown(){
		Count++;
		// Equality check fires once, e.g. heliAfterEnemy 3 activates on the third EnemyDown call.
		if(Count == heliAfterEnemy){
			StartHeli ();
		}
		
		if(Count == HumveeAfterEnemy){
			StartHumvee();
		}
	}
	void StartHeli(){
		// HeliYet indexes the next helicopter to activate, advancing after each activation.
		HeliCopter[HeliYet].SetActive(true);
		HeliYet ++;
	}
	void StartHumvee(){
		Humvee[HumveeYet].SetActive(true);
		HumveeYet ++;
	}
}
