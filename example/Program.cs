using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays the host's part for one scene. It builds the scene as the Unity editor would,
/// runs the frame loop, and does what a player and the physics would, printing each step.
/// </summary>
public class Program {

	public static void Main () {

		// The new Scene becomes Scene.current, so it has to come first: each GameObject joins the
		// current scene when it is constructed.
		Scene scene = new Scene();

		NGameMenu menu = Make<NGameMenu>("Menu", Vector3.zero);
		SoundPlayer sounds = Sounds();
		Make<ScreenSleep>("ScreenSleep", Vector3.zero);
		MuteSound ambient = Make<MuteSound>("Ambient", Vector3.zero, typeof(AudioSource));

		NavTrain nt = Car<NavTrain>("NT", Vector3.zero);
		nt.navPointsParent = Route(new Vector3(0, 0, 20), new Vector3(8, 0, 45), new Vector3(8, 0, 70));
		GameController gc = Controller(nt);
		Teleport teleport = Make<Teleport>("Teleport", new Vector3(7, 0, 60));
		teleport.gc = gc;

		Locomotive loco = Locomotive(new Vector3(20, 0, 0));
		loco.brake = 1;
		Collectioner collectioner = loco.gameObject.AddComponent<Collectioner>();
		collectioner.ObjectTag = "Coin";
		// The prefab is inactive, so the LifetimeDestroyer put on it next neither wakes nor runs.
		// Only the active copies made by Instantiate do, each holding a clone of this component
		// with a LifeTime of 0.5.
		collectioner.Explosion = Prefab("Explosion", "Explosion");
		collectioner.Explosion.AddComponent<LifetimeDestroyer>().LifeTime = 0.5f;

		RandomFactory factory = new RandomFactory();
		// Both prefabs carry the tag Coin, which is the tag collectioner.ObjectTag names, whatever
		// their names are.
		factory.Objects = new GameObject[] { Prefab("Coin", "Coin"), Prefab("Gem", "Coin") };
		for (int i = 1; i <= 3; i++) {
			// For i from 1 to 3, the copies land at z = -8, -16 and -24 on the line x = 20 where
			// the Locomotive starts, short of the wall at z = -30.
			Object.Instantiate(factory.GetRandom(), new Vector3(20, 0, -8 * i), Quaternion.identity);
		}

		ColliderControll wall = Make<ColliderControll>("Wall", new Vector3(21, 0, -30));
		wall.rbody = loco.rigidbody;
		wall.other = wall.transform;
		wall.isRight = true;

		PeopleFix person = Make<PeopleFix>("Person", new Vector3(5, 0, 5), typeof(Animation));
		person.animation.clip = new AnimationClip { name = "move" };
		person.animation.Play();

		// One frame gives every active script its Start before any state is printed.
		scene.Run(1);
		Say("screen sleep timeout " + Screen.sleepTimeout + ", sound '" + sounds.audio.clip.name + "' playing " + sounds.audio.isPlaying);
		Say(Cameras(gc) + ", at1_1 arriving " + gc.at1_1.animation.IsPlaying("arrive"));

		gc.ToFirstPerson();
		nt.maxSpeedMult = 1;
		Say("player presses first person: " + Cameras(gc));

		int counted = 0;
		bool enginePlaying = false;
		bool wallHit = false;
		bool muted = false;
		// The loop runs at most 1500 frames of 0.02 s, which is 30 seconds, and ends early once NT
		// is no longer active.
		for (int frame = 1; frame <= 1500 && nt.gameObject.activeInHierarchy; frame++) {

			scene.Run(1);

			if (frame % 100 == 0) {
				Say("NT at " + nt.transform.position + ", gear " + nt.CurrentGear + ", waypoint " + nt.cnp);
			}

			if (Vector3.Distance(nt.transform.position, teleport.transform.position) < 3) {
				teleport.gameObject.SendMessage("OnTriggerEnter", null);
				Say("NT reaches the Teleport, which restarts the ride: " + Cameras(gc) + ", at1_1 arriving " + gc.at1_1.animation.IsPlaying("arrive") + ", sound '" + sounds.audio.clip.name + "' playing " + sounds.audio.isPlaying);
			}

			// FindGameObjectsWithTag returns only active objects, so a coin already taken out of
			// the scene is not touched again.
			foreach (GameObject coin in GameObject.FindGameObjectsWithTag("Coin")) {
				if (Vector3.Distance(loco.transform.position, coin.transform.position) < 1) {
					loco.gameObject.SendMessage("OnCollisionEnter", new Collision(coin));
				}
			}
			// This check and the ones after it print only on a change, holding the last printed
			// value in the locals set before the loop.
			if (collectioner.CurrentCount != counted) {
				counted = collectioner.CurrentCount;
				Say("Locomotive at " + loco.transform.position + " collects " + counted + " of " + collectioner.TotalCount + ", explosions " + GameObject.FindGameObjectsWithTag("Explosion").Length);
			}

			if (ambient.audio.mute != muted) {
				muted = ambient.audio.mute;
				Say("menu " + menu.State + ", ambient muted " + muted);
			}

			if (loco.audio.isPlaying != enginePlaying) {
				enginePlaying = loco.audio.isPlaying;
				Say("Locomotive accel " + loco.accel + ", engine sound playing " + enginePlaying);
			}

			// A gap of less than 0.15 in z counts as touching: the first such frame sends
			// OnCollisionEnter and later ones send OnCollisionStay.
			if (Mathf.Abs(loco.transform.position.z - wall.transform.position.z) < 0.15f) {
				wall.gameObject.SendMessage(wallHit ? "OnCollisionStay" : "OnCollisionEnter", new Collision(loco.gameObject));
				wallHit = true;
				Say("Locomotive against the wall, velocity " + loco.rigidbody.velocity);
			}
		}

		Say("explosions left " + GameObject.FindGameObjectsWithTag("Explosion").Length + ", menu " + menu.State + ", ambient muted " + ambient.audio.mute);
		Say("person walking: " + person.animation.IsPlaying("move") + ", at " + person.transform.position);

		// The player presses first person again after the ride, so the host can print where NT and
		// the cameras stand then.
		gc.ToFirstPerson();
		Say("player presses first person again: NT back at " + nt.transform.position + ", waypoint " + nt.cnp + ", " + Cameras(gc));
	}

	static void Say (string text) {

		// Time.time is printed padded to five characters with two decimals, so the first line,
		// printed after one frame, reads [ 0.02s].
		Console.WriteLine("[{0,5:F2}s] {1}", Time.time, text);
	}

	static string Cameras (GameController gc) {

		return "fp " + gc.fp.gameObject.activeInHierarchy + ", tp_1 " + gc.tp_1.gameObject.activeInHierarchy + ", tp_2 " + gc.tp_2.gameObject.activeInHierarchy + ", NT " + gc.NT.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// A new object at position with a script T, after the components that T needs.
	/// </summary>
	public static T Make<T> (string name, Vector3 position, params Type[] needs) where T : Component, new() {

		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = position;
		// The needs are added before T because adding a component to an active object runs Awake
		// on its new scripts at once. That way T's Awake can already find them.
		foreach (Type need in needs) {
			gameObject.AddComponent(need);
		}
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// An inactive object kept as a prefab, so that its own scripts don't run.
	/// </summary>
	public static GameObject Prefab (string name, string tag) {

		GameObject prefab = new GameObject(name);
		prefab.tag = tag;
		// The tag is set before the object goes inactive. Once it is inactive,
		// FindGameObjectsWithTag skips the prefab, so it never counts as a coin or an explosion,
		// and scripts added to it later do not wake.
		prefab.SetActive(false);
		return prefab;
	}

	public static SoundPlayer Sounds () {

		SoundPlayer sounds = Make<SoundPlayer>("SoundPlayer", Vector3.zero, typeof(AudioSource));
		sounds.Sounds = new AudioClip[] { new AudioClip { name = "trol_arrive" } };
		return sounds;
	}

	/// <summary>
	/// A car with a Rigidbody and two front and two rear wheels, each with a renderer 0.7 high.
	/// </summary>
	public static T Car<T> (string name, Vector3 position) where T : CarEngine, new() {

		T car = Make<T>(name, position, typeof(Rigidbody));
		car.frontWheels = new Transform[] { Wheel(car, -0.8f, 1.5f), Wheel(car, 0.8f, 1.5f) };
		car.rearWheels = new Transform[] { Wheel(car, -0.8f, -1.5f), Wheel(car, 0.8f, -1.5f) };
		return car;
	}

	static Transform Wheel (CarEngine car, float x, float z) {

		Transform wheel = new GameObject("Wheel").transform;
		// The parent is set before localPosition, so the offset is taken relative to the car.
		// Setting the parent alone would keep the wheel's world position at the origin.
		wheel.parent = car.transform;
		// Wheels sit 0.8 to each side and 1.5 ahead or behind. A 0.7 renderer gives a radius of
		// 0.35 at a height of 0.35, so each wheel's lowest point is at y = 0 when the car is.
		wheel.localPosition = new Vector3(x, 0.35f, z);
		wheel.gameObject.AddComponent<Renderer>().bounds = new Bounds { size = new Vector3(0.7f, 0.7f, 0.7f) };
		return wheel;
	}

	/// <summary>
	/// A navPointsParent with a waypoint child at each point.
	/// </summary>
	public static Transform Route (params Vector3[] points) {

		Transform route = new GameObject("NavPoints").transform;
		foreach (Vector3 point in points) {
			Transform navPoint = new GameObject("NavPoint").transform;
			navPoint.position = point;
			// The world position is set before the parent, and setting the parent keeps the world
			// pose, so each waypoint stays at its point. The children keep the order of the
			// points.
			navPoint.parent = route;
		}
		return route;
	}

	/// <summary>
	/// The GameController with its cameras and the arriving train at1_1.
	/// </summary>
	public static GameController Controller (NavTrain nt) {

		GameController gc = Make<GameController>("GameController", Vector3.zero);
		gc.NT = nt;
		gc.fp = Make<Camera>("fp", Vector3.zero);
		gc.tp_1 = Make<Camera>("tp_1", Vector3.zero);
		gc.tp_2 = Make<Camera>("tp_2", Vector3.zero);
		gc.at1_1 = Make<AnimateTrain>("at1_1", Vector3.zero, typeof(Animation));
		gc.at1_1.animation.clip = new AnimationClip { name = "arrive" };
		// at1_1 starts with its arrive clip playing, which is the state the first report checks.
		gc.at1_1.animation.Play();
		return gc;
	}

	public static Locomotive Locomotive (Vector3 position) {

		Locomotive loco = Make<Locomotive>("Locomotive", position, typeof(Rigidbody), typeof(AudioSource));
		loco.maxSpeed = 10;
		loco.maxAccel = 300;
		loco.accelIncrease = 200;
		loco.boostModifier = 2;
		loco.maxSpeedMult = 1;
		return loco;
	}
}
