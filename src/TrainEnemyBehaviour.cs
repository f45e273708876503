/*
 * Drives one enemy on a train according to EnemyType. Walking enemies move between three waypoints
 * in Positions and stop at each one to fire at the player. Still enemies run to one spot and then
 * fire. A Hijacking enemy kills its civilian hostage after a timer unless it is removed first, and
 * HeliAnim enemies only fire. While IsShoot is set, Update spawns a Bullet from ShootPosition
 * every 0.75 seconds. StopRunningAndFire and Change switch between moving and shooting, animations
 * go through TrainEnimController, and every sound needs the "Sounds" PlayerPrefs string to be
 * "True".
 */
using UnityEngine;

public class TrainEnemyBehaviour : MonoBehaviour {
	
	public enum Type {
		Walking,
		Still,
		Hijacking,
		WalkingAtStart,
		HeliAnim
	};

	public Type EnemyType;

	/// <summary>
	/// Walking and WalkingAtStart read indices 0 to 2, so they need at least three entries; Still
	/// reads only index 0.
	/// </summary>
	public Transform[] Positions;

	private int CurrentPos;

	private TrainEnimController trainEnimController;

	private bool IsMove;

	private bool IsDead;

	private bool IsShoot;

	public GameObject Player;

	public float health;

	private bool IsAlert;

	private bool IsStartWalk;

	public GameObject Civilian;

	public GameObject RagDollOfHijacking;

	private float CurrentTime;

	public Transform ShootPosition;

	public GameObject Bullet;

	public AudioClip[] DieSound;

	public AudioClip HitSound;

	public AudioClip FireSound;

	public AudioClip WalkSound;

	public AudioClip HijackingFire;

	private AudioSource _audioSource;

	public bool Ismale;

	public AudioClip FemaleDieSound;

	public AudioClip MaleDieSound;

	/// <summary>
	/// The fire sound plays once per this many bullets, so with 5 it plays on the 5th, 10th and
	/// 15th shot.
	/// </summary>
	public int SoundAfterBullet = 5;

	private int CountBullet;

	void Start ()
	{
		if(EnemyType ==Type.WalkingAtStart)
		{
			IsStartWalk = true;
			trainEnimController.playWalkAnim();
			PlayWalkSound();
		}
	}

	void Awake () 
	{
		trainEnimController = GetComponent<TrainEnimController> ();
		if(EnemyType ==Type.Hijacking)
		{
			// After 40 seconds the hijacker shoots the hostage. DieHijackingEnemy and
			// EscapeCivilian destroy this object, which removes the pending call.
			Invoke("KillAndDie",40);
		}
		Player = GameObject.FindGameObjectWithTag ("Player");
		CurrentTime = Time.time;
		if(EnemyType ==Type.WalkingAtStart)
		{
			IsStartWalk = true;
			trainEnimController.playWalkAnim();
			PlayWalkSound();
		}
		_audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(IsDead)
		{
			return;
		}
		if(EnemyType ==Type.WalkingAtStart && IsStartWalk)
		{
			ContinueMove();
		}
		// CurrentTime records the last shot, so with a shot at 10.0 the next one fires on the
		// first frame after 10.75. A missing Player returns from the whole Update, which skips
		// movement for that frame as well.
		if(IsShoot && Time.time> CurrentTime+0.75f && !GamePlayController.isOver)
		{
			CurrentTime = Time.time;
			if(Player==null)
			{
				return;
			}
			ShootPosition.transform.LookAt(Player.transform);
			// The bullet uses this enemy's rotation, not the rotation ShootPosition was just
			// turned to.
			Instantiate(Bullet,ShootPosition.transform.position,transform.rotation);
			CountBullet++;
			if(CountBullet >= SoundAfterBullet)
			{
				CountBullet=0;
				PlayShootSound();
			}
		}
		// HeliAnim enemies can still shoot above this check, but they never move.
		if(EnemyType ==Type.HeliAnim)
		{
			return;
		}
		if(EnemyType ==Type.Walking)
		{
			if(!IsMove)
			{
				return;
			}
			Changeposition();
		}
		// Still enemies move only once, after an alert. Their StopRunningAndFire schedules no
		// Change, so they keep firing from Positions[0].
		if(EnemyType ==Type.Still)
		{
			if(!IsMove)
			{
				return;
			}
			// Moves at 2.5 units per second; arrival counts within 0.05 units.
			transform.position = Vector3.MoveTowards(transform.position,Positions[0].transform.position,Time.deltaTime*2.5f);
			transform.LookAt(Positions[0].transform);
			if(Vector3.Distance(transform.position,Positions[0].transform.position)<=0.05f)
			{
				StopRunningAndFire();
			}
		}
	}

	/// <summary>
	/// Cycles 0, 1, 2, 0 without stopping, until Change turns the enemy into Walking.
	/// </summary>
	void ContinueMove()
	{
		if(CurrentPos==0)
		{
			transform.position = Vector3.MoveTowards(transform.position,Positions[0].transform.position,Time.deltaTime*2.5f);
			transform.LookAt(Positions[0].transform);
			if(Vector3.Distance(transform.position,Positions[0].transform.position)<=0.05f)
			{
				CurrentPos=1;

			}
		}
		else if(CurrentPos==1)
		{
			transform.position = Vector3.MoveTowards(transform.position,Positions[1].transform.position,Time.deltaTime*2.5f);
			transform.LookAt(Positions[1].transform);
			if(Vector3.Distance(transform.position,Positions[1].transform.position)<=0.05f)
			{
				CurrentPos=2;

			}
		}
		else if(CurrentPos==2)
		{
			transform.position = Vector3.MoveTowards(transform.position,Positions[2].transform.position,Time.deltaTime*2.5f);
			transform.LookAt(Positions[2].transform);
			if(Vector3.Distance(transform.position,Positions[2].transform.position)<=0.05f)
			{
				CurrentPos=0;

			}
		}
	}

	/// <summary>
	/// On reaching each waypoint, this advances the index and then stops to fire.
	/// </summary>
	void Changeposition()
	{
		if(CurrentPos==0)
		{
			transform.position = Vector3.MoveTowards(transform.position,Positions[0].transform.position,Time.deltaTime*2.5f);
			transform.LookAt(Positions[0].transform);
			if(Vector3.Distance(transform.position,Positions[0].transform.position)<=0.05f)
			{
				CurrentPos=1;
				StopRunningAndFire();
			}
		}
		else if(CurrentPos==1)
		{
			transform.position = Vector3.MoveTowards(transform.position,Positions[1].transform.position,Time.deltaTime*2.5f);
			transform.LookAt(Positions[1].transform);
			if(Vector3.Distance(transform.position,Positions[1].transform.position)<=0.05f)
			{
				CurrentPos=2;
				StopRunningAndFire();
			}
		}
		else if(CurrentPos==2)
		{
			transform.position = Vector3.MoveTowards(transform.position,Positions[2].transform.position,Time.deltaTime*2.5f);
			transform.LookAt(Positions[2].transform);
			if(Vector3.Distance(transform.position,Positions[2].transform.position)<=0.05f)
			{
				CurrentPos=0;
				StopRunningAndFire();
			}
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the maximum, so a Walking enemy fires for 6 to 9 whole
	/// seconds before Change sends it moving again.
	/// </summary>
	void StopRunningAndFire()
	{
		IsMove = false;
		IsShoot = true;
		if(Player ==null)
		{
			Player = GameObject.FindGameObjectWithTag("Player");
		}
		transform.LookAt(Player.transform);
		trainEnimController.playShootAnim();
		if(EnemyType ==Type.Walking)
		{
			Invoke("Change",Random.Range(6,10));
		}
	}

	public void Change()
	{
		IsMove = true;
		IsShoot = false;
		trainEnimController.playRunAnim();
		PlayWalkSound();
		// Picks 0, 1 or 2, which may be the waypoint the enemy is standing on. In that case it
		// arrives at once and stops to fire again.
		CurrentPos = Random.Range(0,3);
		// After the first alert, a WalkingAtStart enemy follows the stop-and-fire route in
		// Changeposition instead of ContinueMove.
		if(EnemyType ==Type.WalkingAtStart)
		{
			EnemyType = Type.Walking;
		}
	}

	public void Attack()
	{
		trainEnimController.playShootAnim();
	}

	public void ApplyDamage(float damage)
	{
		health-=damage;
		if(health <=0)
		{
			// IsDead stops Update, though a deactivated object no longer receives Update anyway.
			IsDead = true;
			gameObject.SetActive(false);
		}
		else
		{
			trainEnimController.PlayHitAnim();
		}
	}

	/// <summary>
	/// The first switch into moving comes one second after the alert; HeliAnim enemies ignore
	/// alerts.
	/// </summary>
	public void AlertEnim()
	{
		if(EnemyType ==Type.HeliAnim)
		{
			return;
		}
		Invoke("Change",1);
	}

	/// <summary>
	/// The hostage dies, its help sound is cancelled, and one second later JustHandsUp ends the
	/// game.
	/// </summary>
	public void KillAndDie()
	{
		Civilian.GetComponent<Animator>().SetTrigger("Die1");
		trainEnimController.PlayShootOfHijacking();
		if(PlayerPrefs.GetString("Sounds").Equals("True"))
		{
			AudioSource.PlayClipAtPoint(HijackingFire,Camera.main.transform.position);
			PlayDieSound();

			if(Ismale)
			{
				AudioSource.PlayClipAtPoint(MaleDieSound,Camera.main.transform.position);
			}
			else
			{
				AudioSource.PlayClipAtPoint(FemaleDieSound,Camera.main.transform.position);
			}
		}
		CivilianHandler civilianHandler = FindObjectOfType<CivilianHandler>();
		if(civilianHandler!=null)
		{
			civilianHandler.CancelInvoke("PlayHelpSound");
		}


		Invoke("JustHandsUp",1);
		
	}

	void JustHandsUp()
	{
		trainEnimController.PlayDeathAnim();
		GamePlayController gamePlayController = FindObjectOfType<GamePlayController>();
		if(gamePlayController !=null)
		{
			gamePlayController.GameIsOver();
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the rest of this method still runs. A
	/// ragdoll takes this enemy's place under the same parent, and the game ends.
	/// </summary>
	public void DieHijackingEnemy()
	{
		Destroy(gameObject);
		GameObject obj = Instantiate(RagDollOfHijacking,transform.position,transform.rotation);
		obj.transform.parent = transform.parent;
		GamePlayController gamePlayController = FindObjectOfType<GamePlayController>();
		if(gamePlayController !=null)
		{
			gamePlayController.GameIsOver();
		}
		PlayDieSound();

	}

	/// <summary>
	/// Same ragdoll swap as DieHijackingEnemy, but the hostage escapes and the game continues.
	/// </summary>
	public void EscapeCivilian()
	{
		Destroy(gameObject);
		GameObject obj = Instantiate(RagDollOfHijacking,transform.position,transform.rotation);
		obj.transform.parent = transform.parent;
		RunCivilian();
		PlayDieSound();
	}

	/// <summary>
	/// Unlike the other death methods, this spawns a ragdoll but leaves this object in place.
	/// </summary>
	public void DieHeliAnim()
	{
		GameObject obj = Instantiate(RagDollOfHijacking,transform.position,transform.rotation);
		obj.transform.parent = transform.parent;
		PlayDieSound();
	}

	/// <summary>
	/// Civilian's parent must carry a CivilianHandler.
	/// </summary>
	void RunCivilian()
	{
		Civilian.GetComponent<Animator>().SetBool("Escape",true);
		Civilian.transform.parent.GetComponent<CivilianHandler>().Escape();
	}

	public void PlayDieSound()
	{
		int random = Random.Range(0,DieSound.Length);
		if(PlayerPrefs.GetString("Sounds")=="True" && _audioSource!=null)
		{
			// Playing at the camera keeps the sound from fading with the enemy's distance;
			// _audioSource only gates the call.
			AudioSource.PlayClipAtPoint(DieSound[random],Camera.main.transform.position);
		}
	}

	public void PlayHitSound()
	{
		if(PlayerPrefs.GetString("Sounds")=="True" && _audioSource!=null)
		{
			_audioSource.PlayOneShot(HitSound);
		}
	}

	public void PlayShootSound()
	{
		if(PlayerPrefs.GetString("Sounds")=="True" && _audioSource!=null)
		{
			_audioSource.PlayOneShot(FireSound);
		}
	}
	public void PlayWalkSound()
	{
		if(PlayerPrefs.GetString("Sounds")=="True" && _audioSource!=null)
		{
			_audioSource.PlayOneShot(WalkSound);
		}
	}

	/// <summary>
	/// Starts firing at once; HeliAnim enemies never schedule Change.
	/// </summary>
	public void AlertHeliAnim()
	{
		StopRunningAndFire();
	}
}
