using UnityEngine;

/// <summary>
/// Plays named clips on the AudioSource of its object while sound is enabled.
/// </summary>
public class SoundPlayer : MonoBehaviour {

	public AudioClip[] Sounds;

	static SoundPlayer instance;

	/// <summary>
	/// The sound setting of UserSettings, under the name that Locomotive reads.
	/// </summary>
	public static bool Enabled {
		get { return UserSettings.SoundEnabled; }
	}

	void Awake () {

		instance = this;

	}

	public static void PlaySound (string name, bool loop) {

		if (!Enabled) {
			return;
		}

		foreach (AudioClip clip in instance.Sounds) {

			if (clip.name == name) {

				instance.audio.clip = clip;
				instance.audio.loop = loop;
				instance.audio.Play();
			}
		}
	}
}
