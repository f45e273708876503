/*
 * Picks one civilian model at random on start, activates it and hands it, plus a gender flag, to a
 * TrainEnemyBehaviour found by its position in the hierarchy. A help voice of that gender then
 * plays every 2.5 seconds after a one-second delay. Escape() stops the voice and lets Update walk
 * the civilian toward EscapePosition at 2.5 units per second.
 */
using UnityEngine;

public class CivilianHandler : MonoBehaviour 
{
public GameObject [] Civilian;
int rand;
int helpRand;
public bool IsMove;
public Transform EscapePosition;
public bool IsMale;

public AudioClip[] FemaleHelpVoice;
public AudioClip[] MaleHelpVoice;

	// Use this for initialization
	void Start () 
	{
		// Integer Random.Range excludes the maximum, so with four civilians rand is 0 to 3; the
		// array must not be empty.
		rand = Random.Range(0,Civilian.Length);
		Civilian[rand].SetActive(true);
		Debug.Log ("name is : " + Civilian [rand].transform.parent.transform.parent.GetChild(1).transform.GetChild(0).name);

		// The enemy is the first child of the second child of the civilian's grandparent, so
		// reordering those children breaks this lookup.
		Civilian [rand].transform.parent.transform.parent.GetChild(1).transform.GetChild(0).GetComponent<TrainEnemyBehaviour> ().Civilian = Civilian [rand];
		// Indices 0 and 1 count as male and every other index as female, so male models must come
		// first.
		if(rand == 0 || rand ==1 )
		{
			IsMale = true;
		}
		else
		{
			IsMale = false;
		}
		Civilian [rand].transform.parent.transform.parent.GetChild(1).transform.GetChild(0).GetComponent<TrainEnemyBehaviour> ().Ismale = IsMale;

		InvokeRepeating("PlayHelpSound", 1,2.5f);

	}


	// Update is called once per frame
	void Update ()
	{
	    if(IsMove)
		{
			Civilian[rand].transform.position = Vector3.MoveTowards(Civilian[rand].transform.position,EscapePosition.transform.position, Time.deltaTime * 2.5f);

		}
	}

     public void Escape()
	 {
           IsMove =  true;
		   CancelInvoke("PlayHelpSound");
	 }

	 void PlayHelpSound()
	{
		if(IsMale)
		{
			helpRand = Random.Range(0,MaleHelpVoice.Length);
			// A clip plays only when a main camera exists and the "Sounds" pref is exactly "True".
			if(Camera.main && PlayerPrefs.GetString("Sounds").Equals("True"))
			AudioSource.PlayClipAtPoint(MaleHelpVoice[helpRand], Camera.main.transform.position);
		}
		else
		{
			helpRand = Random.Range(0,FemaleHelpVoice.Length);
			if(Camera.main && PlayerPrefs.GetString("Sounds").Equals("True"))
			AudioSource.PlayClipAtPoint(FemaleHelpVoice[helpRand], Camera.main.transform.position);
		}


	}

}
