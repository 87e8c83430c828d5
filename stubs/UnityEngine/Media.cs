// Stand-in for the Unity engine, not the engine itself: no sound output, animation or rendering.
// These parts keep what is set and tell what plays.
namespace UnityEngine {

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {

		public AudioClip clip;
		public bool loop;
		public bool mute;

		public bool isPlaying { get; private set; }

		public void Play () {

			isPlaying = true;
		}

		public void Stop () {

			isPlaying = false;
		}
	}

	public class AnimationClip : Object {
	}

	public class Animation : Behaviour {

		public AnimationClip clip;
		bool playing;

		public void Play () {

			playing = true;
		}

		public void Stop () {

			playing = false;
		}

		public bool IsPlaying (string name) {

			return playing && clip != null && clip.name == name;
		}
	}

	public class Camera : Behaviour {

		public float depth;
	}

	public class Renderer : Component {

		public Bounds bounds;
	}

	public struct Bounds {

		public Vector3 size;
	}
}
