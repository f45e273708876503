// Small replacements for the third-party asset classes that the game's scripts call (gun handling,
// bullets, tweens), written from those calls; not the assets themselves.
using System.Collections.Generic;
using UnityEngine;

public class Gun : MonoBehaviour
{
	public bool Zooming;
	public bool Aiming;
	public int Shots;

	public void ChangeState()
	{
		Aiming = !Aiming;
	}
}

public class GunHanddle : MonoBehaviour
{
	public List<Gun> Sniper = new List<Gun>();
	public List<Gun> Assault = new List<Gun>();
	public Gun CurrentGun;

	public void Shoot()
	{
		CurrentGun.Shots++;
	}

	public void Zoom()
	{
		CurrentGun.Zooming = !CurrentGun.Zooming;
	}

	public void SwitchGun()
	{
		List<Gun> guns = Sniper.Contains(CurrentGun) ? Sniper : Assault;
		CurrentGun = guns[(guns.IndexOf(CurrentGun) + 1) % guns.Count];
	}
}

// The player's motor; the scripts call none of its members.
public class FPSController : MonoBehaviour
{
}

public class AS_Bullet : MonoBehaviour
{
	public Vector3 pointShoot;
}

public class AS_BulletHiter : MonoBehaviour
{
	public GameObject RootObject;
	public AudioClip HitSound;

	// The default reaction to a hit: its sound.
	public virtual void OnHit(RaycastHit hit, AS_Bullet bullet)
	{
		AddAudio(hit.point);
	}

	public void AddAudio(Vector3 point)
	{
		AudioSource.PlayClipAtPoint(HitSound, point);
	}
}

// Moves its object from `from` to `to` (local positions) over `duration` seconds once played forward.
public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	bool playing;

	public void PlayForward()
	{
		transform.localPosition = from;
		playing = true;
	}

	void Update()
	{
		if (playing)
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, to, Vector3.Distance(from, to) / duration * Time.deltaTime);
	}
}
