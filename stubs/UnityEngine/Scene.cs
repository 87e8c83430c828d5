// Stand-in for the Unity engine, not the engine itself: the loaded scene and the engine's frame loop.
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// A new Scene is the loaded one: new GameObjects go into it, and Run plays its frames.
	/// </summary>
	public class Scene {

		internal static Scene current = new Scene();
		internal List<GameObject> objects = new List<GameObject>();

		public Scene () {

			current = this;
		}

		/// <summary>
		/// Each frame of 0.02 s, on every active object: Start once before a script's first
		/// FixedUpdate or Update, then FixedUpdate, the Rigidbody step, then Update.
		/// </summary>
		public void Run (int frames) {

			for (int i = 0; i < frames; i++) {

				Time.time += Time.deltaTime;
				Each(null);
				Each("FixedUpdate");

				foreach (GameObject gameObject in objects.ToArray()) {
					Rigidbody body = gameObject.transform.rigidbody;
					if (body != null && gameObject.activeInHierarchy) {
						gameObject.transform.position += body.velocity * Time.deltaTime;
					}
				}

				Each("Update");
			}
		}

		void Each (string methodName) {

			foreach (GameObject gameObject in objects.ToArray()) {
				foreach (Component component in gameObject.components.ToArray()) {
					MonoBehaviour script = component as MonoBehaviour;
					if (script == null || !gameObject.activeInHierarchy) {
						continue;
					}
					if (!script.started) {
						script.started = true;
						script.Call("Start", null);
					}
					if (methodName != null) {
						script.Call(methodName, null);
					}
				}
			}
		}
	}
}
