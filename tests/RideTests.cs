/*
 * Tests for the ride's controller, teleport, sound player, ambient mute and train reload. Each
 * test starts with a new Scene, builds its objects through the Program helpers, steps frames with
 * scene.Run and then checks active objects, audio and animation state. Tests that change the
 * static UserSettings.SoundEnabled set it back to true right away.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The ride's cameras, sounds and restart.
/// </summary>
public class RideTests {

	/// <summary>
	/// Builds a sound player and a controller around a NavTrain at the origin with one waypoint 50
	/// ahead on z. The out parameter hands back the SoundPlayer so callers can check its audio
	/// source.
	/// </summary>
	static GameController Ride (out SoundPlayer sounds) {

		sounds = Program.Sounds();
		GameController gc = Program.Controller(TrainTests.Train(Vector3.zero, new Vector3(0, 0, 50)));
		return gc;
	}

	[Fact]
	public void GameControllerStartsInThirdPersonAndSwitchesToFirstPerson () {

		Scene scene = new Scene();
		SoundPlayer sounds;
		GameController gc = Ride(out sounds);
		scene.Run(1);

		Assert.True(sounds.audio.isPlaying);
		Assert.Equal("trol_arrive", sounds.audio.clip.name);
		Assert.False(gc.fp.gameObject.activeInHierarchy);
		Assert.True(gc.tp_1.gameObject.activeInHierarchy);
		Assert.False(gc.NT.gameObject.activeInHierarchy);

		// NT is moved off the origin first, so the final check proves ToFirstPerson puts it back
		// at zero rather than leaving it where it was.
		gc.NT.transform.position = new Vector3(3, 0, 3);
		gc.ToFirstPerson();

		Assert.True(gc.fp.gameObject.activeInHierarchy && gc.NT.gameObject.activeInHierarchy);
		Assert.False(gc.at1_1.gameObject.activeInHierarchy || gc.tp_1.gameObject.activeInHierarchy);
		Assert.Equal(Vector3.zero, gc.NT.transform.position);
	}

	[Fact]
	public void TeleportRestartsTheRide () {

		Scene scene = new Scene();
		SoundPlayer sounds;
		GameController gc = Ride(out sounds);
		Teleport teleport = Program.Make<Teleport>("Teleport", Vector3.zero);
		teleport.gc = gc;
		scene.Run(1);
		gc.ToFirstPerson();
		// Audio and animation are stopped here, so the isPlaying checks below can only pass if the
		// teleport started them again.
		sounds.audio.Stop();
		gc.at1_1.animation.Stop();

		// SendMessage calls OnTriggerEnter directly with a null argument, with no physics contact.
		teleport.gameObject.SendMessage("OnTriggerEnter", null);

		Assert.True(gc.at1_1.gameObject.activeInHierarchy && gc.tp_1.gameObject.activeInHierarchy);
		Assert.True(gc.at1_1.animation.IsPlaying("arrive"));
		Assert.True(sounds.audio.isPlaying);
		Assert.False(gc.fp.gameObject.activeInHierarchy || gc.NT.gameObject.activeInHierarchy);
	}

	[Fact]
	public void SoundPlayerPlaysTheNamedClipOnlyWithSoundOn () {

		new Scene();
		SoundPlayer sounds = Program.Sounds();
		sounds.Sounds = new AudioClip[] { new AudioClip { name = "bell" }, new AudioClip { name = "horn" } };

		// Sound is off only for this one call and is turned back on before the assert, so the flag
		// does not carry into later steps or tests.
		UserSettings.SoundEnabled = false;
		SoundPlayer.PlaySound("bell", true);
		UserSettings.SoundEnabled = true;
		Assert.False(sounds.audio.isPlaying);

		SoundPlayer.PlaySound("bell", true);
		Assert.True(sounds.audio.isPlaying && sounds.audio.loop);
		Assert.Equal("bell", sounds.audio.clip.name);
	}

	[Fact]
	public void MuteSoundMutesUnlessSoundIsOnInGame () {

		Scene scene = new Scene();
		NGameMenu menu = Program.Make<NGameMenu>("Menu", Vector3.zero);
		MuteSound ambient = Program.Make<MuteSound>("Ambient", Vector3.zero, typeof(AudioSource));
		// The source starts muted, so the first check shows that one frame with sound enabled
		// unmutes it.
		ambient.audio.mute = true;

		scene.Run(1);
		Assert.False(ambient.audio.mute);

		UserSettings.SoundEnabled = false;
		scene.Run(1);
		UserSettings.SoundEnabled = true;
		Assert.True(ambient.audio.mute);

		scene.Run(1);
		// Sound is enabled at this point, yet the source is expected to stay muted after OnWon.
		menu.OnWon();
		scene.Run(1);
		Assert.True(ambient.audio.mute);
	}

	[Fact]
	public void AnimateTrainReloadPlaysAgain () {

		new Scene();
		AnimateTrain train = Program.Make<AnimateTrain>("at1_1", Vector3.zero, typeof(Animation));
		// Reload needs a clip to play, and IsPlaying looks it up by this name.
		train.animation.clip = new AnimationClip { name = "arrive" };

		train.Reload();

		Assert.True(train.animation.IsPlaying("arrive"));
	}
}
