using UnityEngine;

/// <summary>
/// On the dead-body prefab: gives startingVelocity to every rigidbody of the ragdoll when it starts.
/// </summary>
public class RagdollForce : MonoBehaviour
{
	public Vector3 startingVelocity;

	void Start()
	{
		foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
		{
			body.velocity = startingVelocity;
		}
	}
}
