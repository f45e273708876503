using UnityEngine;

/// <summary>
/// The level's animals; Alert is set once the player first fires.
/// </summary>
public class Animal : MonoBehaviour
{
	public static bool Alert;
}
