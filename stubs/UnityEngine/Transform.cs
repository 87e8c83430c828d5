// Stand-in for the Unity engine, not the engine itself: a transform's pose, its world pose taken
// from the parent chain (no scale).
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component {

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		/// <summary>
		/// Setting the parent keeps the world pose.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;

				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}

				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint (Vector3 point) { return position + rotation * point; }

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		public Vector3 InverseTransformPoint (Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }

		public Vector3 InverseTransformDirection (Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		/// <summary>
		/// Turns in local space.
		/// </summary>
		public void Rotate (Vector3 eulerAngles) {

			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		/// <summary>
		/// Turns position and rotation about a world axis through point.
		/// </summary>
		public void RotateAround (Vector3 point, Vector3 axis, float angle) {

			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		/// <summary>
		/// Moves by translation in local space.
		/// </summary>
		public void Translate (Vector3 translation) {

			position += TransformDirection(translation);
		}
	}
}
