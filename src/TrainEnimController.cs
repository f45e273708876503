using UnityEngine;

/// <summary>
/// Plays the enemy's animations by setting triggers of its Animator. It needs no Awake, since
/// TrainEnemyBehaviour's Awake may call it first.
/// </summary>
public class TrainEnimController : MonoBehaviour
{
	public void playWalkAnim() { Play("Walk"); }
	public void playRunAnim() { Play("Run"); }
	public void playShootAnim() { Play("Shoot"); }
	public void PlayHitAnim() { Play("Hit"); }
	public void PlayDeathAnim() { Play("Death"); }
	public void PlayShootOfHijacking() { Play("ShootOfHijacking"); }

	void Play(string trigger)
	{
		GetComponent<Animator>().SetTrigger(trigger);
	}
}
