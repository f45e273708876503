using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's level through the scripts, as the engine and the controls would.
public class GameTests
{
	readonly HeliAfterEnemies reinforcements;
	readonly FPSInputControllerMobile controls;

	public GameTests()
	{
		// Without this, GameObject.all, pending invokes and destroys, and Time would carry over
		// from the previous test. PlayerPrefs is not cleared, but Build rewrites the three keys it
		// sets.
		EngineLoop.Clear();
		Level.Build();
		reinforcements = Object.FindObjectOfType<HeliAfterEnemies>();
		controls = Object.FindObjectOfType<FPSInputControllerMobile>();
	}

	static void Play(float seconds)
	{
		for (int i = 0; i < (int)MathF.Round(seconds * 10); i++)
			EngineLoop.Step(0.1f);
	}

	/// <summary>
	/// Searches only active enemies, so a vehicle's gunner is found only once its vehicle has been
	/// started.
	/// </summary>
	static TrainEnemyBehaviour Enemy(TrainEnemyBehaviour.Type type)
	{
		return Object.FindObjectsOfType<TrainEnemyBehaviour>().First(e => e.EnemyType == type);
	}

	static void Kill(Component enemy)
	{
		// 1000 is far above the 100 hp the enemies start with, so one call is enough to kill.
		enemy.GetComponent<DamageManager>().ApplyDamage(1000, 10, new Vector3(0, 0, -2));
	}

	/// <summary>
	/// Counts every active AS_Bullet, including any that a test makes itself.
	/// </summary>
	static int Bullets()
	{
		return Object.FindObjectsOfType<AS_Bullet>().Length;
	}

	static GamePlayController Game()
	{
		return Object.FindObjectOfType<GamePlayController>();
	}

	[Fact]
	public void HostageIsShownCallsForHelpAndEscapesWhenTheHijackerDies()
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Func<int> calls = () => output.ToString().Split('\n').Count(l => l.Contains("Help"));
		// This first frame runs Awake and Start; only after it is one hostage expected to be
		// shown.
		Play(0.1f);
		CivilianHandler hostages = Object.FindObjectOfType<CivilianHandler>();
		GameObject hostage = Assert.Single(hostages.Civilian, c => c.activeSelf);
		TrainEnemyBehaviour hijacker = Enemy(TrainEnemyBehaviour.Type.Hijacking);
		Assert.Same(hostage, hijacker.Civilian);
		// Indexes 0 and 1 are the two men in Level.Build, so index < 2 must agree with Ismale.
		Assert.Equal(Array.IndexOf(hostages.Civilian, hostage) < 2, hijacker.Ismale);
		Play(3.6f);
		Assert.Equal(2, calls());

		Kill(hijacker);
		Play(2.5f);
		// The exit sits at world (5, 0, 30); 0.01 allows for float drift.
		Assert.True(Vector3.Distance(hostages.EscapePosition.position, hostage.transform.position) < 0.01f);
		Assert.True(hostage.GetComponent<Animator>().GetBool("Escape"));
		Assert.Equal(2, calls());
	}

	[Fact]
	public void PatrolIsAlertedRunsToAWaypointFacesThePlayerAndFires()
	{
		TrainEnemyBehaviour patrol = Enemy(TrainEnemyBehaviour.Type.WalkingAtStart);
		Vector3 start = patrol.transform.position;
		// The patrol walks from the start. After AlertEnim, the Run trigger is expected between
		// 0.9 s and 1.1 s later.
		Play(1);
		Assert.NotEqual(start, patrol.transform.position);
		patrol.AlertEnim();
		Play(0.9f);
		Assert.DoesNotContain("Run", patrol.GetComponent<Animator>().triggers);
		Play(0.2f);
		Assert.Contains("Run", patrol.GetComponent<Animator>().triggers);

		// Waits at most 10 s for the first bullet, then checks that the patrol stands on one of
		// its waypoints.
		for (int i = 0; i < 100 && Bullets() == 0; i++)
			Play(0.1f);
		Assert.Contains(patrol.Positions, p => Vector3.Distance(p.position, patrol.transform.position) <= 0.05f);
		Vector3 toPlayer = patrol.Player.transform.position - patrol.transform.position;
		Assert.Equal((MathF.Atan2(toPlayer.x, toPlayer.z) * 180 / MathF.PI + 360) % 360, patrol.transform.eulerAngles.y, 3);
		// The next shots are expected 0.7 s later, then one more frame after that.
		Play(0.7f);
		Assert.Equal(1, Bullets());
		Play(0.1f);
		Assert.Equal(2, Bullets());
	}

	[Fact]
	public void HijackerKillsTheHostageAfter40SecondsAndTheGameEnds()
	{
		Play(0.1f);
		Animator hostage = Enemy(TrainEnemyBehaviour.Type.Hijacking).Civilian.GetComponent<Animator>();
		// With the first 0.1 s this reaches 40.0 s, and the hostage must not have died yet. By
		// 40.2 s it has, and the game is expected to be over within 1.1 s more.
		Play(39.9f);
		Assert.DoesNotContain("Die1", hostage.triggers);
		Play(0.2f);
		Assert.Contains("Die1", hostage.triggers);
		Assert.False(GamePlayController.isOver);
		Play(1.1f);
		Assert.True(GamePlayController.isOver);
	}

	[Fact]
	public void DeathLeavesARagdollSendsEnemyDownRemovesTheEnemyAndScores()
	{
		// One kill is then enough to start the helicopter.
		reinforcements.heliAfterEnemy = 1;
		Play(0.1f);
		TrainEnemyBehaviour guard = Enemy(TrainEnemyBehaviour.Type.Still);
		DamageManager damage = guard.GetComponent<DamageManager>();
		Transform holder = guard.transform.parent;
		// 100 − 40 leaves 60 hp, and the bar shows 60 / 100 = 0.6.
		damage.ApplyDamage(40, 10, new Vector3(0, 0, -2));
		Assert.Equal(60, damage.hp);
		Assert.Equal(0.6f, damage.HealthBar.fillAmount, 3);

		damage.ApplyDamage(60, 10, new Vector3(0, 0, -2));
		Play(0.1f);
		Assert.False(guard);
		Assert.True(reinforcements.HeliCopter[0].activeSelf);
		Assert.Equal(new Vector3(0, 0, -1), holder.Find("Guard body(Clone)").GetComponentsInChildren<Rigidbody>()[0].velocity);
		Assert.Equal((100, 30, 1), (Game().Score, Game().Cash, Game().TargetsKilled));
		Kill(Enemy(TrainEnemyBehaviour.Type.Walking));
		Assert.Equal((150, 40, 1), (Game().Score, Game().Cash, Game().TargetsKilled));
		Play(2.5f);
		// The holder counts as false once destroyed, so it is expected to be gone within 2.5 s.
		Assert.False(holder);
	}

	[Fact]
	public void DamageAfterDeathPinsTheBarAndTheOtherOverloadNeverKills()
	{
		Play(0.1f);
		TrainEnemyBehaviour walker = Enemy(TrainEnemyBehaviour.Type.Walking);
		DamageManager damage = walker.GetComponent<DamageManager>();
		damage.ApplyDamage(150, new Vector3(), 10);
		Assert.Equal(1f, damage.HealthBar.fillAmount);
		damage.ApplyDamage(10, 10, new Vector3(0, 0, -2));
		Assert.Equal(0f, damage.HealthBar.fillAmount);
		Play(0.1f);
		Assert.True(walker);
		Assert.Equal(0, Game().Score);

		StringWriter output = new StringWriter();
		Console.SetOut(output);
		new GameObject("Crate").AddComponent<DamageManager>();
		Play(0.1f);
		Assert.DoesNotContain("Exception", output.ToString());
	}

	[Fact]
	public void BulletHitOnAPartDamagesTheEnemyAndCountsThePart()
	{
		Play(0.1f);
		Hit_Head head = Enemy(TrainEnemyBehaviour.Type.Walking).GetComponentsInChildren<Hit_Head>()[0];
		head.OnHit(new RaycastHit { point = head.transform.position }, new GameObject("Shot").AddComponent<AS_Bullet>());
		Assert.Equal(100 - head.DamageHitValue, head._damageManager.hp);
		Assert.Equal(1, Game().HitPoints["Head"]);
	}

	[Fact]
	public void HelicopterSlowsInBandsArrivesAndThenFiresAndOpensItsDoors()
	{
		// The helicopter then starts without kills and is expected to be active by 13.2 s.
		reinforcements.IsHeliAtStart = true;
		EnimHeliControll heli = reinforcements.HeliCopter[0].GetComponent<EnimHeliControll>();
		Play(13.2f);
		Assert.True(heli.gameObject.activeSelf);
		Play(0.1f);
		for (int i = 0; i < 500 && heli.RemainingDistance > 1; i++)
		{
			float before = heli.RemainingDistance;
			Vector3 at = heli.transform.position;
			Play(0.1f);
			// Each 0.1 s frame should move it 1 unit while more than 56 remain, 0.5 while more
			// than 10 remain, and 1/3 after that: 10, 5 and about 3.3 units per second.
			Assert.Equal(before > 56 ? 1 : before > 10 ? 0.5f : 1 / 3f, Vector3.Distance(at, heli.transform.position), 3);
		}
		Assert.True(Vector3.Distance(heli.transform.position, heli.HeliDestinationPoint.position) <= 1);
		// No bullets are expected in the first 0.9 s after arrival, some by 1.2 s, and the door
		// tween is expected to have started.
		Play(0.9f);
		Assert.Equal(0, Bullets());
		Play(0.3f);
		Assert.NotEqual(0, Bullets());
		Assert.NotEqual(heli.HeliDoors[0].from, heli.HeliDoors[0].transform.localPosition);
	}

	[Fact]
	public void KilledGunnersUnparentTheHelicopterToRiseAndBlowUpTheHumvee()
	{
		reinforcements.IsHeliAtStart = reinforcements.IsHumveeAtStart = true;
		EnimHeliControll heli = reinforcements.HeliCopter[0].GetComponent<EnimHeliControll>();
		EnimHeliControll humvee = reinforcements.Humvee[0].GetComponent<EnimHeliControll>();
		Play(13.2f);
		for (int i = 0; i < 500 && heli.RemainingDistance > 1; i++)
			Play(0.1f);
		Kill(heli.transform.GetChild(0));
		Kill(humvee.transform.GetChild(0));
		Play(0.6f);
		Assert.Null(heli.transform.parent);
		Assert.Null(humvee.transform.parent);
		float y = heli.transform.position.y;
		Play(0.5f);
		Assert.True(heli.transform.position.y > y);
		Play(1);
		Assert.Equal(354.81f, heli.transform.eulerAngles.x, 2);
		Assert.Equal(354.92f, heli.transform.eulerAngles.y, 2);
		Assert.Equal(new Vector3(15, 2.5f, 2.5f), humvee.HumVee.GetComponent<Rigidbody>().velocity);
		Assert.True(humvee.HumVee.transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void OnlyTheNthKillStartsTheNextHelicopter()
	{
		// The humvee's object stands in as a second helicopter. With HumveeAfterEnemy at 0, only
		// the heli counts are at work.
		GameObject heli = reinforcements.HeliCopter[0], second = reinforcements.Humvee[0];
		reinforcements.HeliCopter = new[] { heli, second };
		reinforcements.HumveeAfterEnemy = 0;
		Play(0.1f);
		Kill(Enemy(TrainEnemyBehaviour.Type.Walking));
		Kill(Enemy(TrainEnemyBehaviour.Type.WalkingAtStart));
		Play(0.1f);
		Assert.False(heli.activeSelf);
		Kill(Enemy(TrainEnemyBehaviour.Type.Still));
		Play(0.1f);
		Assert.True(heli.activeSelf);
		Kill(heli.transform.GetChild(0));
		Play(0.1f);
		Assert.False(second.activeSelf);
	}

	[Fact]
	public void FireButtonFiresEveryFrameWhileHeldAndOnlyItsFirstPressAlertsAndOpensDoors()
	{
		// Reset by hand, because this static flag outlives earlier tests.
		Animal.Alert = false;
		Play(0.1f);
		Gun gun = controls.GetComponent<GunHanddle>().CurrentGun;
		Animator guard = Enemy(TrainEnemyBehaviour.Type.Still).GetComponent<Animator>();
		controls.assualtShooting(true);
		Play(0.3f);
		controls.assualtShooting(false);
		Play(0.1f);
		// Three frames held, one shot each.
		Assert.Equal(3, gun.Shots);
		Assert.True(Animal.Alert);
		Assert.All(controls.doorAnims.Doors, d => Assert.NotEqual(d.from, d.transform.localPosition));
		Play(0.7f);
		Assert.All(Object.FindObjectsOfType<TrainEnemyBehaviour>(), e => Assert.Contains("Run", e.GetComponent<Animator>().triggers));

		// A second press and a direct AlertEnemies must not add another Run to the guard.
		controls.assualtShooting(true);
		controls.assualtShooting(false);
		controls.AlertEnemies();
		Play(2);
		Assert.Single(guard.triggers, "Run");
	}

	[Fact]
	public void NeitherEnemiesNorThePlayerFireOnceTheGameIsOver()
	{
		Play(0.1f);
		Enemy(TrainEnemyBehaviour.Type.Still).AlertEnim();
		Play(2.5f);
		int bullets = Bullets();
		Assert.NotEqual(0, bullets);
		// The fire button was never pressed before this, so no shots may appear after the game
		// ends.
		Game().GameIsOver();
		controls.assualtShooting(true);
		Play(2);
		Assert.Equal(bullets, Bullets());
		Assert.Equal(0, controls.GetComponent<GunHanddle>().CurrentGun.Shots);
	}

	[Fact]
	public void ZoomToggleShowsTheSliderAndZoomingShowsItsValue()
	{
		Play(0.1f);
		Gun gun = controls.GetComponent<GunHanddle>().CurrentGun;
		controls.zoomToggle();
		Assert.True(gun.Zooming);
		Assert.True(controls.zoomSliderObj.activeSelf);
		Assert.False(controls.SwitchButton.activeSelf);
		controls.zooming(2.5f);
		Assert.Equal("2.5x", controls.zoomValueTxt.text);
		controls.zoomToggle();
		Assert.False(gun.Zooming);
		Assert.False(controls.zoomSliderObj.activeSelf);
		Assert.True(controls.SwitchButton.activeSelf);
	}

	[Fact]
	public void SwitchButtonShowsWithTwoSnipersAndWeaponChangeTakesTheNext()
	{
		GunHanddle guns = controls.GetComponent<GunHanddle>();
		// The switch button is expected to be shown after the first frame, since two snipers are
		// listed.
		Play(0.1f);
		Assert.True(controls.SwitchButton.activeSelf);
		controls.weaponChange();
		Assert.Same(guns.Sniper[1], guns.CurrentGun);
	}
}
