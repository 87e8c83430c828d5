/*
 * Each test builds a small scene with Program's helpers, drives it with Scene.Run and hand-sent
 * messages, and checks what one script under test does to the objects. Every case starts with new
 * Scene, so only its own objects are found by tag. Time.time and static settings such as
 * Screen.sleepTimeout still carry over between cases.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The collecting and the small helpers.
/// </summary>
public class HelperTests {

	[Fact]
	public void CollectionerCountsTaggedContactsUntilTheMenuIsWon () {

		Scene scene = new Scene();
		NGameMenu menu = Program.Make<NGameMenu>("Menu", Vector3.zero);
		Collectioner collectioner = Program.Make<Collectioner>("Locomotive", Vector3.zero);
		collectioner.ObjectTag = "Coin";
		collectioner.Explosion = Program.Prefab("Explosion", "Explosion");
		// The coin is copied from an inactive prefab, so the coin is active and findable by tag
		// while its prefab is not.
		GameObject coin = (GameObject)Object.Instantiate(Program.Prefab("Coin", "Coin"), new Vector3(0, 0, 5), Quaternion.identity);
		GameObject stone = new GameObject("Stone");
		// One frame runs every Start before any contact is sent.
		scene.Run(1);

		// The stone keeps the default tag Untagged, so it is neither counted nor removed.
		collectioner.gameObject.SendMessage("OnCollisionEnter", new Collision(stone));
		Assert.Equal(0, collectioner.CurrentCount);
		Assert.True(stone.activeInHierarchy);
		scene.Run(1);
		Assert.Equal(NGameMenu.NGameMenuState.Game, menu.State);

		collectioner.gameObject.SendMessage("OnCollisionEnter", new Collision(coin));
		Assert.Equal(1, collectioner.CurrentCount);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
		Assert.Equal(new Vector3(0, 0, 5), Assert.Single(GameObject.FindGameObjectsWithTag("Explosion")).transform.position);
		// Only one coin exists, and after the next frame the menu reads Win.
		scene.Run(1);
		Assert.Equal(NGameMenu.NGameMenuState.Win, menu.State);
	}

	[Fact]
	public void ColliderControllPushesAlongOtherRightOrBackWhenIsRight () {

		new Scene();
		Rigidbody body = Program.Make<Rigidbody>("Locomotive", Vector3.zero);
		ColliderControll wall = Program.Make<ColliderControll>("Wall", Vector3.zero);
		wall.rbody = body;
		wall.other = wall.transform;
		// Turning 90 degrees about y points the wall's right along world -z and its forward along
		// world +x.
		wall.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));

		wall.gameObject.SendMessage("OnCollisionEnter", new Collision(body.gameObject));
		// Each message changes velocity.z by 0.02, which is what AddForce gives for a force of 1
		// on a mass of 1 over its 0.02 s step. No frame runs, so the velocity carries over from
		// message to message.
		Assert.Equal(-0.02f, body.velocity.z, 4);
		wall.gameObject.SendMessage("OnCollisionStay", new Collision(body.gameObject));
		Assert.Equal(-0.04f, body.velocity.z, 4);

		// With isRight set, the same two messages move z back the other way, from -0.04 to -0.02
		// and then to 0.
		wall.isRight = true;
		wall.gameObject.SendMessage("OnCollisionEnter", new Collision(body.gameObject));
		Assert.Equal(-0.02f, body.velocity.z, 4);
		wall.gameObject.SendMessage("OnCollisionStay", new Collision(body.gameObject));
		Assert.Equal(0, body.velocity.z, 4);
	}

	[Fact]
	public void LifetimeDestroyerDestroysAfterLifeTime () {

		Scene scene = new Scene();
		LifetimeDestroyer explosion = Program.Make<LifetimeDestroyer>("Explosion", Vector3.zero);
		explosion.LifeTime = 0.5f;

		// 25 frames of 0.02 s reach the 0.5 s LifeTime with the object still there; two more
		// frames pass it, and the object is gone.
		scene.Run(25);
		Assert.True(explosion.gameObject.activeInHierarchy);
		scene.Run(2);
		Assert.False(explosion.gameObject.activeInHierarchy);
	}

	[Fact]
	public void PeopleFixWalksOnlyWhileMovePlays () {

		Scene scene = new Scene();
		PeopleFix walking = Program.Make<PeopleFix>("Walking", Vector3.zero, typeof(Animation));
		PeopleFix standing = Program.Make<PeopleFix>("Standing", Vector3.zero, typeof(Animation));
		PeopleFix turned = Program.Make<PeopleFix>("Turned", Vector3.zero, typeof(Animation));
		turned.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		walking.animation.clip = standing.animation.clip = turned.animation.clip = new AnimationClip { name = "move" };
		walking.animation.Play();
		turned.animation.Play();

		// 50 frames make 1 s. A playing move shifts an object 0.5 along its local -x, which is
		// world -x for walking and, after the 90 degree turn, world +z for turned. standing's clip
		// is set but never played.
		scene.Run(50);

		Assert.Equal(-0.5f, walking.transform.position.x, 3);
		Assert.Equal(Vector3.zero, standing.transform.position);
		Assert.Equal(0.5f, turned.transform.position.z, 3);
	}

	[Fact]
	public void RandomFactoryGetsInRangeAndPicksEveryObject () {

		new Scene();
		RandomFactory factory = new RandomFactory();
		factory.Objects = new GameObject[] { new GameObject("A"), new GameObject("B") };

		// Get returns null for any index outside 0 to Length - 1.
		Assert.Same(factory.Objects[1], factory.Get(1));
		Assert.Null(factory.Get(2));
		Assert.Null(factory.Get(-1));

		HashSet<GameObject> picked = new HashSet<GameObject>();
		// With two objects, 100 draws miss one of them only with odds of 2 in 2^100.
		for (int i = 0; i < 100; i++) {
			picked.Add(factory.GetRandom());
		}
		Assert.Equal(2, picked.Count);

		factory.Objects = new GameObject[0];
		// An empty array gives null rather than an error.
		Assert.Null(factory.GetRandom());
	}

	[Fact]
	public void ScreenSleepKeepsTheScreenOn () {

		Scene scene = new Scene();
		// Screen.sleepTimeout is static and may already hold -1 from another case or the example,
		// so it is cleared first. That way -1 after the frame can only come from the script.
		Screen.sleepTimeout = 0;
		Program.Make<ScreenSleep>("ScreenSleep", Vector3.zero);

		scene.Run(1);

		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
	}
}
