// Stand-in for the Unity engine, not the engine itself: the scene's objects and components, with
// only what src/ and the example call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {

		public virtual string name { get; set; }

		/// <summary>
		/// Copies a GameObject with copies of its components, placed at position and rotation. The
		/// copy is active and in the scene, as a prefab's copy is.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {

			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");

			copy.tag = source.tag;
			copy.transform.position = position;
			copy.transform.rotation = rotation;

			foreach (Component component in source.components) {
				if (!(component is Transform)) {
					copy.Add((Component)component.MemberwiseClone());
				}
			}

			return copy;
		}

		/// <summary>
		/// Takes the object out of the scene; its children stop with it.
		/// </summary>
		public static void Destroy (Object obj) {

			GameObject gameObject = (GameObject)obj;
			gameObject.destroyed = true;
			gameObject.scene.objects.Remove(gameObject);
		}
	}

	public class GameObject : Object {

		public Transform transform;
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal Scene scene = Scene.current;
		internal bool destroyed;
		bool activeSelf = true;

		public GameObject (string name) {

			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			scene.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {

			activeSelf = value;
			Wake();
		}

		public T AddComponent<T> () where T : Component, new() {

			return Add(new T());
		}

		public Component AddComponent (Type componentType) {

			return Add((Component)Activator.CreateInstance(componentType));
		}

		internal T Add<T> (T component) where T : Component {

			component.gameObject = this;
			components.Add(component);
			Wake();
			return component;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {

			return Scene.current.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		/// <summary>
		/// Calls the method of that name on each component, with value when the method takes one.
		/// </summary>
		public void SendMessage (string methodName, object value) {

			foreach (Component component in components.ToArray()) {
				component.Call(methodName, value);
			}
		}

		/// <summary>
		/// Calls Awake once on each script of this object and its children, once they are active.
		/// </summary>
		void Wake () {

			if (!activeInHierarchy) {
				return;
			}

			foreach (Transform child in transform.GetComponentsInChildren<Transform>()) {
				foreach (Component component in child.gameObject.components.ToArray()) {
					MonoBehaviour script = component as MonoBehaviour;
					if (script != null && !script.awoken) {
						script.awoken = true;
						script.Call("Awake", null);
					}
				}
			}
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Animation animation { get { return GetComponent<Animation>(); } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T> () where T : Component {

			foreach (Component component in gameObject.components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		/// <summary>
		/// This object's component first, then its descendants' depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T> () where T : Component {

			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T> (Transform parent, List<T> found) where T : Component {

			T component = parent.GetComponent<T>();
			if (component != null) {
				found.Add(component);
			}
			foreach (Transform child in parent.children) {
				Collect(child, found);
			}
		}

		/// <summary>
		/// A message method is found by name, whether public, private or overridden.
		/// </summary>
		internal void Call (string methodName, object value) {

			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {

		internal bool awoken;
		internal bool started;
	}
}
