// Stand-in for the Unity engine, not the engine itself: no physics engine. A Rigidbody sums forces
// into its velocity, which the frame loop applies; the ground of every wheel is the plane y = 0.
namespace UnityEngine {

	public class Rigidbody : Component {

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public Vector3 centerOfMass;

		/// <summary>
		/// Adds force / mass over one step of 0.02 s to velocity; there is no torque.
		/// </summary>
		public void AddForce (Vector3 force) {

			velocity += force / mass * Time.deltaTime;
		}

		public void AddForceAtPosition (Vector3 force, Vector3 position) {

			AddForce(force);
		}

		public Vector3 GetPointVelocity (Vector3 worldPoint) {

			return velocity;
		}
	}

	public class Collider : Component {
	}

	public class WheelCollider : Collider {

		public float radius;
		public float suspensionDistance;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve sidewaysFriction;
		public WheelFrictionCurve forwardFriction;
		public float brakeTorque;

		/// <summary>
		/// True while the wheel, at full suspension extension, reaches y = 0.
		/// </summary>
		public bool isGrounded {
			get { return transform.position.y - radius - suspensionDistance <= 0; }
		}

		public bool GetGroundHit (out WheelHit hit) {

			Vector3 position = transform.position;
			hit = new WheelHit();
			hit.point = new Vector3(position.x, 0, position.z);
			return isGrounded;
		}
	}

	public struct WheelHit {

		public Vector3 point;
	}

	public struct WheelFrictionCurve {

		public float extremumSlip;
		public float extremumValue;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;
	}

	public struct JointSpring {

		public float spring;
		public float damper;
	}

	/// <summary>
	/// What a collision message tells of the other object. The host makes it, as no collision is
	/// detected here.
	/// </summary>
	public class Collision {

		public Collision (GameObject other) {

			gameObject = other;
		}

		public GameObject gameObject { get; private set; }

		public Transform transform { get { return gameObject.transform; } }
	}
}
