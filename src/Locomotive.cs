/*
 * Drives a Rigidbody train along its -forward axis by a scalar accel. Each physics step accel
 * drifts toward zero. With brake equal to 1 it climbs by accelIncrease per second below maxSpeed *
 * maxSpeedMult (negatively when revers is set) and boost sets it directly; otherwise a force
 * scaled by brake - 1 acts instead. Velocity loses 2% each step, and Reload restores the start
 * pose.
 */
using UnityEngine;

public class Locomotive : MonoBehaviour {

	public float maxSpeed;
	public float maxAccel;
	public float boostModifier;
	public float accelIncrease;
	public float accel;

	Rigidbody rbody;
	Transform tform;

	public float maxSpeedMult;
	public bool gameIsFinish;
	public float brake;
	public bool boost;
	public bool revers;

	Vector3 startPos;
	Quaternion startRot;
	void Awake () {
	
		rbody = rigidbody;
		tform = transform;
		startPos = tform.position;
		startRot = tform.rotation;
	}
	void Start () {
	
	}
	void Update () {
		if (SoundPlayer.Enabled) {
			// Engine sound plays only while accel exceeds 100.
			if (accel > 100) {
				if (!audio.isPlaying) {
					audio.Play();
				}
			} else {
				audio.Stop();
			}
		}
	}
	void FixedUpdate () {

		Vector3 localVelocity = tform.InverseTransformDirection(rbody.velocity);
		float speed = localVelocity.magnitude;
		int mult = revers ? -1 : 1;
		if (!gameIsFinish) {
			// Mathf.Sign(0) is 1, so a zero accel still drifts slightly negative.
			accel -= Time.deltaTime*accelIncrease*Mathf.Sign(accel)/8;
			if (brake == 1) {
				if (speed < maxSpeed * maxSpeedMult) {
					if (Mathf.Abs(accel) < maxAccel) {
						accel += Time.deltaTime*accelIncrease*mult;
					}
				}
				else {
					accel -= Time.deltaTime*accelIncrease*Mathf.Sign(accel)/2;
				}
				if (boost) {
					accel = maxAccel*boostModifier*mult;
				}
				rbody.AddForce(-tform.forward * rbody.mass * accel * Time.deltaTime);
			}
			else {
				accel -= accel/100;
				// A brake value below 1 makes brake - 1 negative, which turns the push around.
				rbody.AddForce(-tform.forward * rbody.mass * accel * maxSpeedMult * (0.2f+speed/maxSpeed)  * (brake-1) * Time.deltaTime);

			}
			rbody.angularVelocity-= rbody.angularVelocity * 0.1f;
			
		}
		rbody.velocity -= rbody.velocity * 0.02f;
	}

	public void Reload()
	{
		rbody.velocity = Vector3.zero;
		rbody.angularVelocity = Vector3.zero;
		tform.position = startPos;
		tform.rotation = startRot;

		accel = 0;
	}
	 void OnTriggerEnter(Collider col) {
	}
}
