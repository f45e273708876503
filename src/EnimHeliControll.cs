/*
 * Moves an enemy vehicle toward a destination point, slowing in stages, then alerts the enemy on
 * its first child and, for the helicopter kind, plays its door tweens. Calling DieHeli detaches
 * the object half a second later. A helicopter then tilts and drifts toward a point 6 units above
 * where it spawned. A humvee instead gets a rigidbody impulse on its vehicle child and may play a
 * blast sound. Sound depends on the "Sounds" preference being the string "True".
 */
using System;
using UnityEngine;

public class EnimHeliControll : MonoBehaviour {

    public enum SideEnimType
    {
        HeliEnim,
        HumveeEnim
    }

	public float Speed = 10f;
	public Transform HeliDestinationPoint;
	public float RemainingDistance;
	/// <summary>
	/// Set true on arrival so FixedUpdate stops moving and schedules the alert only once.
	/// </summary>
	bool IsMove;
	public TweenPosition[] HeliDoors;
	bool IsStartDieAnim;
	public GameObject HumVee;
	Vector3 HeliStartPoint;
	public SideEnimType sideEnim;
	public AudioSource _AudioSource;
	public AudioClip HumveeBlastSound;

	void Awake()
	{
		if (!PlayerPrefs.GetString ("Sounds").Equals ("True")) {
			_AudioSource.mute = true;
		}
	}

	void Start () 
	{
		HeliStartPoint = transform.position;
		// The death drift ends 6 units above the spawn position.
		HeliStartPoint.y += 6f;

		if (sideEnim.Equals (SideEnimType.HumveeEnim)) {
			// For the humvee kind, the second child (index 1) replaces any assigned HumVee
			// reference.
			HumVee = transform.gameObject.transform.GetChild (1).transform.gameObject;
		}

		// Seeded here so the first FixedUpdate already picks a speed band.
		RemainingDistance = Vector3.Distance (transform.position, HeliDestinationPoint.transform.position);
	}

	void Update () 
	{
		if (IsStartDieAnim) {
			transform.eulerAngles = new Vector3 (Mathf.MoveTowardsAngle (transform.eulerAngles.x, -5.1909f, Time.deltaTime*12.5f), Mathf.MoveTowardsAngle (transform.eulerAngles.y, -5.0833f, Time.deltaTime*12.5f), Mathf.MoveTowardsAngle (transform.eulerAngles.z, 12.5f, Time.deltaTime*12.5f));
			transform.position = Vector3.MoveTowards (transform.position, HeliStartPoint, Time.deltaTime * 17.5f);
		}
	}

	void FixedUpdate()
	{
		if (!IsMove) {
			// Beyond 56 units it moves at full Speed, from 10 to 56 at half, within 10 at a third.
			// With Speed 10 and a 0.02 s step, that is 0.2, 0.1 and about 0.067 units per step.
			if (RemainingDistance > 56f) {
				transform.position = Vector3.MoveTowards (transform.position, HeliDestinationPoint.transform.position, Time.deltaTime * Speed);
				RemainingDistance = Vector3.Distance (transform.position, HeliDestinationPoint.transform.position);
			} else if (RemainingDistance > 10f) {
				transform.position = Vector3.MoveTowards (transform.position, HeliDestinationPoint.transform.position, Time.deltaTime * Speed / 2);
				RemainingDistance = Vector3.Distance (transform.position, HeliDestinationPoint.transform.position);
			} else if (RemainingDistance <= 10f) {
				transform.position = Vector3.MoveTowards (transform.position, HeliDestinationPoint.transform.position, Time.deltaTime * Speed / 3);
				RemainingDistance = Vector3.Distance (transform.position, HeliDestinationPoint.transform.position);
			}
			if (RemainingDistance <= 1f) {
				IsMove = true;
				Invoke ("AlertHeliANim", 1f);

			}
		}

	}

	void AlertHeliANim()
	{
		// Child 0 must carry a TrainEnemyBehaviour.
		this.gameObject.transform.GetChild (0).GetComponent<TrainEnemyBehaviour> ().AlertHeliAnim ();
		if (sideEnim.Equals (SideEnimType.HeliEnim)) {
			for (int i = 0; i < HeliDoors.Length; i++) {
				HeliDoors [i].PlayForward ();
			}
		}

	}

	public void DieHeli()
	{
		Invoke ("UnParent", 0.5f);
	}

	void UnParent()
	{
		this.gameObject.transform.parent = null;
		if (sideEnim.Equals (SideEnimType.HeliEnim)) {
			IsStartDieAnim = true;
		} else {
			if (HumVee != null) {
				HumVee.AddComponent<Rigidbody> ();
				// The impulse pushes mostly along world X with a small upward and Z part, and the
				// torque adds a spin.
				HumVee.GetComponent<Rigidbody> ().AddForce (15f, 2.5f, 2.5f,ForceMode.Impulse);
				HumVee.GetComponent<Rigidbody> ().AddTorque (1, 1, 1, ForceMode.Impulse);
				HumVee.transform.GetChild (0).gameObject.SetActive (true);
				if (PlayerPrefs.GetString ("Sounds").Equals ("True")) {
					AudioSource.PlayClipAtPoint(HumveeBlastSound,Camera.main.transform.position);
				}
			}
		}
	}
}
