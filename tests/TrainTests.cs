/*
 * Tests for the cars and trains. Each test builds vehicles with the Program helpers in a new
 * Scene, steps the frame loop and checks the resulting physics state. Train builds a NavTrain on a
 * route and is also used by RideTests. RunUntil steps frames until a condition holds.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The trains, built as the example builds them and run by the frame loop.
/// </summary>
public class TrainTests {

	/// <summary>
	/// The route points go to Program.Route, and the result becomes navPointsParent. The tests
	/// expect navPoints to hold one entry per point, without the parent itself.
	/// </summary>
	public static NavTrain Train (Vector3 position, params Vector3[] route) {

		NavTrain nt = Program.Car<NavTrain>("NT", position);
		nt.navPointsParent = Program.Route(route);
		nt.maxSpeedMult = 1;
		return nt;
	}

	static void RunUntil (Scene scene, Func<bool> done) {

		// The loop stops after 1000 frames, so a condition that never comes true cannot hang the
		// run. The assert then fails.
		for (int i = 0; i < 1000 && !done(); i++) {
			scene.Run(1);
		}
		Assert.True(done());
	}

	[Fact]
	public void CarEngineDrivesOnlyWhenGroundedSteersAndIsRighted () {

		Scene scene = new Scene();
		CarEngine driving = Program.Car<CarEngine>("Driving", Vector3.zero);
		// This car starts 5 units up. Although boosted, it is expected to have zero velocity after
		// 100 frames.
		CarEngine flying = Program.Car<CarEngine>("Flying", new Vector3(20, 5, 0));
		CarEngine turning = Program.Car<CarEngine>("Turning", new Vector3(40, 0, 0));
		CarEngine flipped = Program.Car<CarEngine>("Flipped", new Vector3(60, 1, 0));
		CarEngine parked = Program.Car<CarEngine>("Parked", new Vector3(80, 0, 0));
		CarEngine reversing = Program.Car<CarEngine>("Reversing", new Vector3(100, 0, 0));
		// The car is turned upside down with a center of mass 0.5 below and 0.3 ahead of its
		// origin. The rigidbody is expected to take that offset, and after 300 frames the car
		// should be upright at height 1.5.
		flipped.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
		flipped.centerOfMass = new GameObject("CenterOfMass").transform;
		flipped.centerOfMass.parent = flipped.transform;
		flipped.centerOfMass.localPosition = new Vector3(0, -0.5f, 0.3f);
		driving.boost = flying.boost = turning.boost = 1;
		turning.steer = 1;
		parked.handbrake = true;
		reversing.boost = -1;

		scene.Run(100);

		Assert.Equal(4, driving.GetComponentsInChildren<WheelCollider>().Length);
		Assert.Equal(1, driving.CurrentGear);
		Assert.True(driving.rigidbody.velocity.z > 1);
		Assert.Equal(0, driving.transform.localEulerAngles.y, 3);
		Assert.Equal(Vector3.zero, flying.rigidbody.velocity);
		Assert.InRange(turning.transform.localEulerAngles.y, 5, 180);
		Assert.Equal(180, flipped.transform.localEulerAngles.z, 3);
		Assert.Equal(-0.5f, flipped.rigidbody.centerOfMass.y, 3);
		Assert.Equal(0.3f, flipped.rigidbody.centerOfMass.z, 3);
		Assert.InRange(parked.rigidbody.velocity.magnitude, 0, 0.1f);
		Assert.True(reversing.rigidbody.velocity.z < -1);
		Assert.Equal(0, reversing.CurrentGear);
		Assert.InRange(reversing.RelativeEnginePower, 0.01f, 1);

		scene.Run(200);

		Assert.Equal(0, flipped.transform.localEulerAngles.z, 3);
		Assert.Equal(1.5f, flipped.transform.position.y, 3);
	}

	[Fact]
	public void NavTrainSteersToEachWaypointAndWraps () {

		Scene scene = new Scene();
		NavTrain nt = Train(Vector3.zero, new Vector3(5, 0, 12), new Vector3(5, 0, 14));
		NavTrain ahead = Train(new Vector3(20, 0, 0), new Vector3(21, 0, 20));

		scene.Run(1);

		Assert.Equal(2, nt.navPoints.Length);
		Assert.DoesNotContain(nt.navPointsParent, nt.navPoints);
		Assert.Equal(1, nt.steer);
		// ahead sits at (20,0,0) and aims at (21,0,20), an offset of (1,0,20). Atan2(1,20) is
		// about 2.86 degrees, and 0.1 of that gives a steer of about 0.286. For nt the same sum
		// toward (5,0,12) gives about 2.26, yet steer is expected to be 1.
		Assert.Equal(Mathf.Atan2(1, 20) * Mathf.Rad2Deg * 0.1f, ahead.steer, 3);

		// cnp is expected to move to 1 when nt reaches the first waypoint and then wrap back to 0
		// after the last one.
		RunUntil(scene, () => nt.cnp == 1);
		Assert.True(nt.transform.position.z > 1 && nt.transform.position.x > 0);
		RunUntil(scene, () => nt.cnp == 0);
	}

	[Fact]
	public void NavTrainBrakesToAStopAndReloads () {

		Scene scene = new Scene();
		NavTrain nt = Train(Vector3.zero, new Vector3(0, 0, 50), new Vector3(0, 0, 60));
		scene.Run(100);
		Assert.True(nt.rigidbody.velocity.z > 1);

		// A brake multiplier of 1 is expected to bring the train fully to rest within 100 frames.
		nt.maxBrakeFrictionMult = 1;
		scene.Run(100);
		Assert.Equal(Vector3.zero, nt.rigidbody.velocity);

		// cnp is set to 1 first, so the checks show that Reload resets it to 0 along with position
		// and rotation.
		nt.cnp = 1;
		nt.Reload();
		Assert.Equal(Vector3.zero, nt.transform.position);
		Assert.Equal(Quaternion.identity, nt.transform.rotation);
		Assert.Equal(0, nt.cnp);
	}

	[Fact]
	public void LocomotiveDrivesBrakesBoostsReversesAndStops () {

		Scene scene = new Scene();
		Locomotive driving = Program.Locomotive(Vector3.zero);
		Locomotive boosted = Program.Locomotive(new Vector3(10, 0, 0));
		Locomotive reversed = Program.Locomotive(new Vector3(20, 0, 0));
		Locomotive finished = Program.Locomotive(new Vector3(30, 0, 0));
		// All four locomotives get brake 1. driving is expected to move toward negative z,
		// reversed toward positive z, and finished, with gameIsFinish set, not at all. boosted is
		// expected to end with accel equal to maxAccel times boostModifier.
		driving.brake = boosted.brake = reversed.brake = finished.brake = 1;
		boosted.boost = reversed.revers = finished.gameIsFinish = true;

		scene.Run(100);

		Assert.True(driving.rigidbody.velocity.z < -1);
		Assert.True(driving.accel > 100 && driving.audio.isPlaying);
		Assert.Equal(boosted.maxAccel * boosted.boostModifier, boosted.accel);
		Assert.True(reversed.rigidbody.velocity.z > 1);
		Assert.Equal(Vector3.zero, finished.rigidbody.velocity);

		// The speed is captured so the next check can require more than half of it to be lost
		// within 20 frames of setting brake to 0. After 100 more frames, accel should be under 100
		// and the audio stopped.
		float speed = driving.rigidbody.velocity.magnitude;
		driving.brake = 0;
		scene.Run(20);
		Assert.True(driving.rigidbody.velocity.magnitude < speed / 2);
		scene.Run(100);
		Assert.True(driving.accel < 100 && !driving.audio.isPlaying);

		driving.Reload();
		Assert.Equal(Vector3.zero, driving.transform.position);
		Assert.Equal(Vector3.zero, driving.rigidbody.velocity);
		Assert.Equal(0, driving.accel);
	}
}
