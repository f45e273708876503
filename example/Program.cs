using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// One level built in code, as a loaded scene would hold it. Prefabs are kept aside under an
/// inactive object; missing art is a named empty clip or an object with no mesh.
/// </summary>
public static class Level
{
	static Transform prefabs;
	/// <summary>
	/// Bullet template, set in Build and handed to every enemy. It lies under prefabs, so it never
	/// runs itself.
	/// </summary>
	static GameObject bullet;

	public static void Build()
	{
		// Stored before any object exists, so these keys are already in place when the first
		// EngineLoop.Step runs the scripts' Awake and Start.
		PlayerPrefs.SetString("Sounds", "True");
		PlayerPrefs.SetString("GPTarget", "Guard");
		PlayerPrefs.SetString("Sniper_CurrentGunName", "M 107");
		prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		bullet = Child(prefabs, "Bullet");
		bullet.AddComponent<AS_Bullet>();
		new GameObject("GamePlay").AddComponent<GamePlayController>();

		GameObject player = new GameObject("Player");
		player.tag = "Player";
		FPSInputControllerMobile controls = player.AddComponent<FPSInputControllerMobile>();
		GunHanddle guns = player.AddComponent<GunHanddle>();
		player.AddComponent<FPSController>();
		// CurrentGun starts at M 107. GunHanddle.SwitchGun steps to the next entry of the Sniper
		// list and wraps round, so one switch gives MK 11 and a second gives M 107 again.
		guns.Sniper.Add(Child(player.transform, "M 107").AddComponent<Gun>());
		guns.Sniper.Add(Child(player.transform, "MK 11").AddComponent<Gun>());
		guns.CurrentGun = guns.Sniper[0];
		GameObject cam = Child(player.transform, "Camera", 0, 1.6f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		controls.SwitchButton = Child(player.transform, "Switch button");
		// Starts hidden; the tests expect it to be shown after the first frame, since there are
		// two snipers.
		controls.SwitchButton.SetActive(false);
		controls.zoomSliderObj = Child(player.transform, "Zoom slider");
		controls.ZoomerSlider = controls.zoomSliderObj.AddComponent<Slider>();
		controls.zoomValueTxt = Child(player.transform, "Zoom text").AddComponent<Text>();
		controls.randomPoints = new[] { Child(player.transform, "Point").transform };
		controls.doorAnims = player.AddComponent<DoorAnims>();
		// The doors start at local x -1.5 and 1.5, and each slides one unit outward. The first
		// tween runs from (-1.5, 0, 0) to (-2.5, 0, 0), the second from (1.5, 0, 0) to (2.5, 0,
		// 0).
		controls.doorAnims.Doors = new[] { Door(player.transform, "Door", -1.5f, -1), Door(player.transform, "Door", 1.5f, 1) };

		Transform train = new GameObject("Train").transform;
		HeliAfterEnemies reinforcements = train.gameObject.AddComponent<HeliAfterEnemies>();
		// The car is 30 units along z and the hostages sit at its origin, so their exit at local x
		// 5 is at world (5, 0, 30).
		Transform car = Child(train, "Car", 0, 0, 30).transform;
		CivilianHandler hostages = Child(car, "Hostages").AddComponent<CivilianHandler>();
		// Order matters: indexes 0 and 1 are the men and 2 is the woman. The tests use this to
		// match the shown hostage against the hijacker's Ismale.
		hostages.Civilian = new[] { Hostage(hostages, "Man 1"), Hostage(hostages, "Man 2"), Hostage(hostages, "Woman") };
		hostages.EscapePosition = Child(hostages.transform, "Exit", 5).transform;
		hostages.MaleHelpVoice = new[] { Clip("Help (man)") };
		hostages.FemaleHelpVoice = new[] { Clip("Help (woman)") };
		// The hijacker's holder is the car itself and it is given no waypoints, so its Positions
		// array is empty.
		Enemy(Child(car, "Hijacker").transform, "Hijacker", TrainEnemyBehaviour.Type.Hijacking);
		// Waypoint offsets are local to the holder. The Walker's holder is at (-6, 0, 15), so its
		// first waypoint (-3, 0, 0) lands at world (-9, 0, 15).
		Enemy(Child(train, "Walker", -6, 0, 15).transform, "Walker", TrainEnemyBehaviour.Type.Walking, new Vector3(-3, 0, 0), new Vector3(-3, 0, 4), new Vector3(3, 0, 4));
		Enemy(Child(train, "Patrol", 6, 0, 20).transform, "Patrol", TrainEnemyBehaviour.Type.WalkingAtStart, new Vector3(0, 0, 4), new Vector3(4, 0, 4), new Vector3(4, 0, 0));
		Enemy(Child(train, "Guard", 0, 0, 25).transform, "Guard", TrainEnemyBehaviour.Type.Still, new Vector3(2, 0, 0), new Vector3(-2, 0, 0), new Vector3(0, 0, 2));

		// Starts at (0, 30, 100) and heads for (0, 10, 40), about 63 units away (the square root
		// of 20² + 60²). Both points are relative to the train, which sits at the origin.
		EnimHeliControll heli = Vehicle(train, "Helicopter", EnimHeliControll.SideEnimType.HeliEnim, new Vector3(0, 30, 100), new Vector3(0, 10, 40));
		heli.HeliDoors = new[] { Door(heli.transform, "Heli door", 1, 1) };
		EnimHeliControll humvee = Vehicle(train, "Humvee", EnimHeliControll.SideEnimType.HumveeEnim, new Vector3(30, 0, 40), new Vector3(12, 0, 40));
		// Added after Vehicle has made the gunner, so the gunner stays child 0 and this Vehicle
		// object is child 1. Its Blast child starts hidden.
		Child(Child(humvee.transform, "Vehicle").transform, "Blast").SetActive(false);
		reinforcements.HeliCopter = new[] { heli.gameObject };
		reinforcements.Humvee = new[] { humvee.gameObject };
		// Kill counts for the reinforcements. Main kills three enemies before it checks that the
		// helicopter has started.
		reinforcements.heliAfterEnemy = 3;
		reinforcements.HumveeAfterEnemy = 4;
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are offsets from the parent. The
	/// parent setter keeps the new object's world origin, and the next line then overrides it.
	/// </summary>
	static GameObject Child(Transform parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3(x, y, z);
		return obj;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// from uses the same x that Child gave the object, so PlayForward starts the door where it
	/// already stands. The sign of slide sets which way it opens.
	/// </summary>
	static TweenPosition Door(Transform parent, string name, float x, float slide)
	{
		TweenPosition door = Child(parent, name, x).AddComponent<TweenPosition>();
		door.from = new Vector3(x, 0, 0);
		door.to = new Vector3(x + slide, 0, 0);
		return door;
	}

	/// <summary>
	/// Each hostage starts inactive; the tests expect exactly one of them to be active after the
	/// first frame.
	/// </summary>
	static GameObject Hostage(CivilianHandler hostages, string name)
	{
		GameObject hostage = Child(hostages.transform, name);
		hostage.AddComponent<Animator>();
		hostage.SetActive(false);
		return hostage;
	}

	// An enemy under its holder: child 0 the shoot position, 1 the head, 2 the health bar; its
	// waypoints are the holder's children, at the given offsets.
	static void Enemy(Transform holder, string name, TrainEnemyBehaviour.Type type, params Vector3[] path)
	{
		// The enemy object is the holder's first new child. Its Muzzle, Head and Bar children are
		// made in this order, which keeps the indexes given above, and the waypoints are made
		// after it, as its siblings.
		GameObject obj = Child(holder, name);
		TrainEnemyBehaviour enemy = obj.AddComponent<TrainEnemyBehaviour>();
		enemy.EnemyType = type;
		obj.AddComponent<TrainEnimController>();
		obj.AddComponent<Animator>();
		obj.AddComponent<AudioSource>();
		enemy.ShootPosition = Child(obj.transform, "Muzzle", 0, 1.5f).transform;
		Hit_Head head = Child(obj.transform, "Head", 0, 1.7f).AddComponent<Hit_Head>();
		head.tag = "Head";
		head.RootObject = obj;
		head.DamageHitValue = 40;
		head.HitSound = Clip("Hit");
		Child(Child(obj.transform, "Bar", 0, 2).transform, "Fill").AddComponent<Image>();
		// The dead body is a template under the inactive prefabs holder, so it never runs unless
		// copied. The tests find its copy as "<name> body(Clone)" under the holder.
		GameObject body = Child(prefabs, name + " body");
		body.AddComponent<RagdollForce>();
		Child(body.transform, "Head", 0, 1.7f).AddComponent<Rigidbody>();
		obj.AddComponent<DamageManager>().deadbody = new[] { body };
		enemy.RagDollOfHijacking = body;
		enemy.Bullet = bullet;
		enemy.DieSound = new[] { Clip(name + " dies") };
		enemy.FireSound = Clip(name + " fires");
		enemy.WalkSound = Clip(name + " steps");
		enemy.HijackingFire = Clip("Hijacker fires");
		enemy.MaleDieSound = Clip("Man dies");
		enemy.FemaleDieSound = Clip("Woman dies");
		// ToArray runs the lazy Select here, so every waypoint exists once Enemy returns. With no
		// path, Positions is an empty array.
		enemy.Positions = path.Select(p => Child(holder, "Waypoint", p.x, p.y, p.z).transform).ToArray();
	}

	// A helicopter or humvee, inactive until the reinforcements start it: child 0 its gunner.
	static EnimHeliControll Vehicle(Transform train, string name, EnimHeliControll.SideEnimType side, Vector3 start, Vector3 destination)
	{
		// The destination point is made under the train rather than under the vehicle, so it stays
		// put while the vehicle moves.
		GameObject obj = Child(train, name, start.x, start.y, start.z);
		EnimHeliControll vehicle = obj.AddComponent<EnimHeliControll>();
		vehicle.sideEnim = side;
		vehicle._AudioSource = obj.AddComponent<AudioSource>();
		vehicle.HumveeBlastSound = Clip("Blast");
		vehicle.HeliDestinationPoint = Child(train, name + " point", destination.x, destination.y, destination.z).transform;
		// The gunner is the vehicle's first child, which is why callers reach it with GetChild(0).
		// It gets no waypoints.
		Enemy(obj.transform, name + " gunner", TrainEnemyBehaviour.Type.HeliAnim);
		// Deactivated only after every child is built. While it stays inactive, none of its
		// scripts run and FindObjectsOfType does not return its gunner.
		obj.SetActive(false);
		return vehicle;
	}
}

/// <summary>
/// Does the engine's part: builds the level, plays it frame by frame with the calls that the touch
/// controls and bullets make, and prints what happens.
/// </summary>
public static class Program
{
	/// <summary>
	/// The one bullet passed as the source of every hit in Kill. It is kept inactive, so it is not
	/// counted when Main prints FindObjectsOfType&lt;AS_Bullet&gt;().
	/// </summary>
	static AS_Bullet shot;

	public static void Main()
	{
		Level.Build();
		FPSInputControllerMobile controls = Object.FindObjectOfType<FPSInputControllerMobile>();
		GunHanddle guns = controls.GetComponent<GunHanddle>();
		GamePlayController game = Object.FindObjectOfType<GamePlayController>();
		HeliAfterEnemies reinforcements = Object.FindObjectOfType<HeliAfterEnemies>();
		// Returned in the creation order of active objects: Hijacker, Walker, Patrol, Guard. The
		// vehicles' gunners are inactive at this point and are left out.
		TrainEnemyBehaviour[] enemies = Object.FindObjectsOfType<TrainEnemyBehaviour>();
		shot = new GameObject("Player bullet").AddComponent<AS_Bullet>();
		shot.gameObject.SetActive(false);

		// The first of these frames runs every Awake and Start. The tests expect exactly one
		// hostage to be shown from then on.
		Play(3);
		CivilianHandler hostages = Object.FindObjectOfType<CivilianHandler>();
		GameObject hostage = hostages.Civilian.First(c => c.activeSelf);
		Console.WriteLine("Hostage shown: " + hostage.name + " (male: " + hostages.IsMale + ")");
		Console.WriteLine("Patrol walks: now at " + enemies.First(e => e.EnemyType == TrainEnemyBehaviour.Type.WalkingAtStart).transform.position);

		// Held for three 0.1 s frames; the tests expect one shot per frame while the button is
		// held, so three.
		controls.assualtShooting(true);
		Play(0.3f);
		controls.assualtShooting(false);
		Console.WriteLine("Fire button held 0.3 s: " + guns.CurrentGun.Shots + " shots, animals alerted: " + Animal.Alert + ", doors at " + controls.doorAnims.Doors[0].transform.position + " and " + controls.doorAnims.Doors[1].transform.position);

		Play(4);
		// Skip(1) passes over the hijacker, enemies[0], which is killed only near the end.
		foreach (TrainEnemyBehaviour enemy in enemies.Skip(1))
			Console.WriteLine(enemy.name + " ran to " + enemy.transform.position + ", facing " + enemy.transform.eulerAngles);
		Console.WriteLine("Enemy bullets fired: " + Object.FindObjectsOfType<AS_Bullet>().Length);

		// Three kills, matching heliAfterEnemy, after which the helicopter is expected to be
		// active.
		foreach (TrainEnemyBehaviour enemy in enemies.Skip(1))
			Kill(enemy);
		Console.WriteLine("Score " + game.Score + ", cash " + game.Cash + ", targets " + game.TargetsKilled);

		EnimHeliControll heli = reinforcements.HeliCopter[0].GetComponent<EnimHeliControll>();
		Console.WriteLine("Helicopter started: " + heli.gameObject.activeSelf);
		Arrive(heli);
		Console.WriteLine("Heli door at " + heli.HeliDoors[0].transform.position + ", enemy bullets fired: " + Object.FindObjectsOfType<AS_Bullet>().Length);
		Kill(heli.transform.GetChild(0).GetComponent<TrainEnemyBehaviour>());
		// 0.6 s is the wait after which the tests expect the helicopter to have lost its parent.
		Play(0.6f);
		Console.WriteLine("Helicopter unparented: " + (heli.transform.parent == null) + ", at " + heli.transform.position);
		Play(1.5f);
		Console.WriteLine("Helicopter rises away: at " + heli.transform.position + ", angles " + heli.transform.eulerAngles);

		EnimHeliControll humvee = reinforcements.Humvee[0].GetComponent<EnimHeliControll>();
		Console.WriteLine("Humvee started: " + humvee.gameObject.activeSelf);
		Arrive(humvee);
		Kill(humvee.transform.GetChild(0).GetComponent<TrainEnemyBehaviour>());
		Play(0.6f);
		Console.WriteLine("Humvee blown up: velocity " + humvee.HumVee.GetComponent<Rigidbody>().velocity + ", blast shown: " + humvee.HumVee.transform.GetChild(0).gameObject.activeSelf);

		// The hijacker goes last; the tests expect the hostage then to reach the exit with its
		// Escape flag set.
		Kill(enemies[0]);
		Play(3);
		Console.WriteLine("Hostage escapes: at " + hostage.transform.position + ", escaping: " + hostage.GetComponent<Animator>().GetBool("Escape"));

		// Zoom on, slider set to 2.5, then zoom off. The tests expect the text to read 2.5x and
		// the switch button to come back once zoom is off.
		controls.zoomToggle();
		controls.ZoomerSlider.value = 2.5f;
		controls.zooming(controls.ZoomerSlider.value);
		Console.WriteLine("Zoom: " + guns.CurrentGun.Zooming + ", slider shown: " + controls.zoomSliderObj.activeSelf + ", text " + controls.zoomValueTxt.text);
		controls.zoomToggle();
		Console.WriteLine("Zoom: " + guns.CurrentGun.Zooming + ", switch button shown: " + controls.SwitchButton.activeSelf);
		controls.weaponChange();
		Console.WriteLine("Weapon switched to " + guns.CurrentGun.name);
		// The tests expect each Hit_Head hit to add one under the Head key, so the key exists
		// after the kills above.
		Console.WriteLine("Score " + game.Score + ", cash " + game.Cash + ", head hits " + game.HitPoints["Head"] + ", game over: " + GamePlayController.isOver);
	}

	/// <summary>
	/// Time moves only in fixed 0.1 s frames. seconds × 10 is rounded to a frame count, so
	/// Play(0.3f) runs three frames even though 0.3f × 10 is not exactly 3, and anything under 0.05
	/// s runs none.
	/// </summary>
	static void Play(float seconds)
	{
		for (int i = 0; i < (int)MathF.Round(seconds * 10); i++)
			EngineLoop.Step(0.1f);
	}

	// Shoots the enemy's head, as a bullet would, until it dies.
	static void Kill(TrainEnemyBehaviour enemy)
	{
		// Relies on each head hit lowering hp; a hit that left hp above 0 would keep this loop
		// going.
		DamageManager damage = enemy.GetComponent<DamageManager>();
		while (damage.hp > 0)
		{
			// A RaycastHit at the enemy's own position, together with the shared inactive bullet,
			// takes the place of a real shot.
			enemy.GetComponentsInChildren<Hit_Head>()[0].OnHit(new RaycastHit { point = enemy.transform.position }, shot);
			Console.WriteLine(enemy.name + " hit: hp " + damage.hp + (damage.HealthBar ? ", bar " + damage.HealthBar.fillAmount : ""));
		}
		// One more frame, so that anything the death scheduled for the current time, such as a
		// Destroy call, is carried out before the caller goes on.
		Play(0.1f);
	}

	static void Arrive(EnimHeliControll vehicle)
	{
		// The vehicle must already be active and closing in; the loop checks nothing but
		// RemainingDistance.
		while (vehicle.RemainingDistance > 1)
			Play(0.1f);
		Console.WriteLine(vehicle.name + " arrived at " + vehicle.transform.position + " at " + Time.time.ToString("0.0") + " s");
		Play(2);
		Console.WriteLine(vehicle.name + " gunner fires: " + vehicle.transform.GetChild(0).GetComponent<Animator>().triggers.Last());
	}
}
