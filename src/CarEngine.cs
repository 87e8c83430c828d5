/*
 * Simulates a wheeled vehicle on a Rigidbody, driven by three inputs that other code sets: boost
 * for throttle, brake and reverse, steer from -1 to 1, and handbrake. Start builds a
 * WheelCollider, a graphic and a tire pivot for every listed wheel, and fills the per-gear speed
 * and power tables that Update needs. Each frame, Update converts velocity into car space, picks a
 * gear, resets the car after a long roll-over and animates the wheels. Each physics step,
 * FixedUpdate finds which wheels touch ground, then applies drag, friction, engine power, driving
 * force and a scripted steering rotation. Engine power is carried between steps in
 * currentEnginePower.
 */
using UnityEngine;
using System.Collections.Generic;


public class CarEngine : MonoBehaviour {


	/// <summary>
	/// One sample of the speed-to-power table that SpeedToEnginePower fits curves through.
	/// </summary>
	private struct STEP
	{
	
		public float Speed;
		public float EnginePower;
	
		public STEP(float speed, float enginePower)
		{
		
			Speed = speed;
			EnginePower = enginePower;
		
		}
	
	}

	/// <summary>
	/// Per-wheel record built in SetupWheel: the WheelCollider, the graphic that follows suspension
	/// and steering, and the child that spins.
	/// </summary>
	public class Wheel
	{
		public WheelCollider Collider;
		public Transform WheelGraphic;
		public Transform TireGraphic;
		public bool DriveWheel;
		public bool SteerWheel;
        public Vector3 LastEmitPosition = Vector3.zero;

        public float LastEmitTime = Time.time;

        /// <summary>
        /// World velocity of the ground contact point; while airborne it decays, or grows, each
        /// frame instead of being measured.
        /// </summary>
        public Vector3 WheelVelo = Vector3.zero;
        /// <summary>
        /// WheelVelo expressed in the wheel graphic's own axes; its z part sets the tire spin rate.
        /// </summary>
        public Vector3 GroundSpeed = Vector3.zero;
	}
	
	
	/// <summary>
	/// Drive input: positive pushes forward, zero coasts with a holding brake, negative brakes
	/// while moving forward and reverses once stopped or rolling back.
	/// </summary>
	public float boost;
	/// <summary>
	/// Steering input, expected from -1 to 1, multiplied by maximumTurn for the wheel angle and the
	/// turning pivot.
	/// </summary>
	public float steer;
	
	private float wheelRadius;
	
	
	public bool handbrake;
	
	public Transform centerOfMass;
	
	public Transform [] frontWheels;
	public Transform [] rearWheels;

	
	protected List<Wheel> wheels;
	
	private WheelFrictionCurve wfc;
	/// <summary>
	/// Base grip for the shared friction curve; UpdateFriction lowers it with slip, down to
	/// friction / 6 in integer division.
	/// </summary>
	public int friction;
	
	public float topSpeed = 50f;
	
	/// <summary>
	/// Rate, in power units per second, at which forward or reverse engine power builds up.
	/// </summary>
	public float accel = 100f;
	
	/// <summary>
	/// Raises the cap on scripted yaw speed in ApplySteering to 1 + mobility / 5 radians per
	/// second.
	/// </summary>
	public float mobility = 1f;
	

	/// <summary>
	/// Engine power at topSpeed; each gear may reach gear / numberOfGears of it.
	/// </summary>
	private float EngineForceMax;
	/// <summary>
	/// Engine power at TopRearSpeed; negative engine power is clamped at minus this value.
	/// </summary>
	private float engineForceRear;
	
	
	
	private float[] engineForceValues;
	/// <summary>
	/// Upper speed of each gear, indexed from 0 (reverse) to numberOfGears, filled once in
	/// SetupGears.
	/// </summary>
	private float[] gearSpeeds;
	
	protected float relativeEnginePower;
	protected float relativeSpeed;
	
	
	/// <summary>
	/// 0 while reversing, otherwise 1 to numberOfGears, chosen each frame by UpdateGear.
	/// </summary>
	protected int currentGear;
	
	/// <summary>
	/// Signed engine output carried between physics steps; negative values drive backwards.
	/// </summary>
	protected float currentEnginePower;
	
	/// <summary>
	/// Seconds the car has stayed rolled past 80 degrees; cleared when upright or after FlipCar.
	/// </summary>
	private float resetTimer;
	
	public bool canSteer;
	public bool canDrive;

	public Rigidbody rbody;		
	
	protected Transform tform;
	/// <summary>
	/// Velocity from the previous CalculateEnginePower run, used to detect a sudden loss of speed.
	/// </summary>
	private Vector3 rbodyVelocity = Vector3.zero;
	
	/// <summary>
	/// Rigidbody velocity in the car's local axes, with z forward, refreshed in both Update and
	/// FixedUpdate.
	/// </summary>
	protected Vector3 relativeVelocity;
	
	/// <summary>
	/// Turning radius at zero steer; ApplySteering widens it by 1 / cos(steer * maximumTurn).
	/// </summary>
	public float turnRad = 3f;
	
	
	private int wheelCount;
	
	private float suspensionRange = 0.1f;
	private float suspensionDamper = 50f;
	private float suspensionSpringFront = 18500f;
	private float suspensionSpringRear = 9000f;
	
	/// <summary>
	/// Per-axis drag coefficients in car space (sideways, vertical, forward); only x changes at
	/// runtime, in CheckHandbrake.
	/// </summary>
	private Vector3 dragMultiplier = new Vector3(30, 50, 10);
	
	private float handbrakeDirection;
	
	private float handbrakeXDragFactor = 0.5f;
	
	/// <summary>
	/// Overwritten in Start with dragMultiplier.x, so it becomes 30, the value the handbrake halves
	/// and recovery climbs back to.
	/// </summary>
	private float initialDragMultiplierX = 3f;
	
	/// <summary>
	/// Read in Start to size the gear tables and used as a divisor in CalculateEnginePower, so it
	/// must be at least 1.
	/// </summary>
	public int numberOfGears = 5;
	protected int maximumTurn = 30;
	protected int minimumTurn = 10;
	public float TopRearSpeed = 15f;
	
	public float resetTime = 5f;

	public float RelativeEnginePower {get{return relativeEnginePower;}}
	
	public float RelativeSpeed {get{return relativeSpeed;}}
		
	public int CurrentGear {get{return currentGear;}}

	/// <summary>
	/// Subclasses overriding this must call base.Awake before using rbody or tform.
	/// </summary>
	public virtual void Awake () {
		
		rbody = rigidbody;
		tform = transform;
		
	}
	
	
	public virtual void Start () {
		
		// The list must exist before SetupWheelColliders fills it, and gearSpeeds must exist
		// before the first Update reads it.
		wheels = new List<Wheel>();
		SetupWheelColliders();
		SetupCenterOfMass();
		SetupGears();

		initialDragMultiplierX = dragMultiplier.x;
		
		// Seeds the previous-velocity sample so the first speed-drop check compares against the
		// starting velocity.
		rbodyVelocity = rbody.velocity;
		
	}
	
	
	public virtual void Update () {

		relativeVelocity = tform.InverseTransformDirection(rbody.velocity);

		// Speed as a fraction of the current gear's limit; currentGear / 3 is integer division, so
		// the factor is 1 in gears 0 to 2 and 2 in gears 3 to 5. With topSpeed 50, gear 3 (limit
		// 30) at speed 25 gives 25 / 30 * 2 ≈ 1.67.
		relativeSpeed = relativeVelocity.z / gearSpeeds[currentGear] * (1 + currentGear / 3);

		CarIsFlipped();
		
		
		UpdateWheelGraphics(relativeVelocity);
		UpdateGear(relativeVelocity);
	
	}
	
	public virtual void FixedUpdate () {
		
		// Recomputed here because physics steps may run several times, or not at all, between
		// frames.
		relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
		
		
		// Grounding must be known first: it gates engine power, driving force and steering below.
		CalculateState();
		
		// Runs before UpdateDrag so drag sees this step's sideways coefficient.
		CheckHandbrake();
		
		UpdateFriction(relativeVelocity);
		UpdateDrag(relativeVelocity);

		if (canDrive)
		{
			CalculateEnginePower(relativeVelocity);
		}

		
		// Called even when no drive wheel is grounded, so the handbrake push still applies in the
		// air.
		ApplyBoost(canDrive, relativeVelocity);
		ApplySteering(canSteer, relativeVelocity);

	}
	
	
	/// <summary>
	/// Front wheels are added first, so wheels[0] is the first front wheel whenever frontWheels is
	/// not empty; ApplyBoost takes its push direction from it.
	/// </summary>
	private void SetupWheelColliders () {
		
		SetupWheelFrictionCurve();
		
		
		foreach (Transform tr in frontWheels) {
			
			
			wheels.Add(SetupWheel(tr, true));
			
		}
		
		foreach (Transform tr in rearWheels) {
			
			
			wheels.Add(SetupWheel(tr, false));
			
			
		}
		
	}
	
	/// <summary>
	/// One shared curve: grip peaks at extremumValue at slip 1 and settles at asymptoteValue from
	/// slip 2; UpdateFriction rewrites both values every physics step.
	/// </summary>
	private void SetupWheelFrictionCurve () {
		
		wfc = new WheelFrictionCurve();
		
		wfc.extremumSlip = 1f;
		wfc.extremumValue = 50f;
		wfc.asymptoteSlip = 2f;
		wfc.asymptoteValue = 25f;
		wfc.stiffness = 1f;
				
	}
	
	/// <summary>
	/// Builds a three-level hierarchy under the car: collider object (turned for steering),
	/// WheelGraphic (moved for suspension) and TireGraphic (spun). It then reparents the wheel mesh
	/// under the tire so the mesh inherits all three motions.
	/// </summary>
	private Wheel SetupWheel (Transform wheelTransform, bool isFrontWheel) {
	
		GameObject colliderObj = new GameObject(wheelTransform.name + "Collider");
		colliderObj.transform.position = wheelTransform.position;
		colliderObj.transform.rotation = wheelTransform.rotation;
		
		colliderObj.transform.parent = tform;
		
		
		GameObject wheelGraphicObj = new GameObject("WheelGraphic");
		wheelGraphicObj.transform.position = wheelTransform.position;
		wheelGraphicObj.transform.rotation = colliderObj.transform.rotation;
		
		wheelGraphicObj.transform.parent = colliderObj.transform;
		
		
		GameObject tireGraphicObj = new GameObject("TireGraphic");
		tireGraphicObj.transform.position = wheelTransform.position;
		tireGraphicObj.transform.rotation = wheelGraphicObj.transform.rotation;
		
		tireGraphicObj.transform.parent = wheelGraphicObj.transform;
		

        WheelCollider collider = colliderObj.AddComponent<WheelCollider>();
		collider.suspensionDistance = suspensionRange;
		// The spring settings are read, changed and written back as a whole; front and rear get
		// different stiffness.
		JointSpring js = collider.suspensionSpring;
		if (isFrontWheel) {
			js.spring = suspensionSpringFront;
		} else {
			js.spring = suspensionSpringRear;
		}
		js.damper = suspensionDamper;
		
		collider.suspensionSpring = js;
		
		
        Wheel wheel = new Wheel();
		
		wheel.Collider = collider;
		
		collider.sidewaysFriction = wfc;
		
		wheel.WheelGraphic = wheelGraphicObj.transform;
		wheel.TireGraphic = tireGraphicObj.transform;
		
		// Radius comes from the mesh's rendered height; each call overwrites wheelRadius, so the
		// field ends up holding the last wheel's value.
		wheelRadius = wheelTransform.renderer.bounds.size.y / 2;
		
		wheel.Collider.radius = wheelRadius;
		
		
		// Zeroes the collider's rotation relative to the car so the suspension acts along the
		// car's up axis, whatever the mesh's rotation.
		collider.transform.localRotation = Quaternion.identity;
		
		
		if (isFrontWheel) {
			
			wheel.SteerWheel = true;
			
			colliderObj.name = wheelTransform.name + " Steer Column";
			
		} else {
			
			wheel.DriveWheel = true;
			
		}
		wheelTransform.parent = tireGraphicObj.transform;
		
		return wheel;
		
	}
	
	
	

	private void SetupCenterOfMass () {
		
		if (centerOfMass != null) {
			
			rbody.centerOfMass = tform.InverseTransformPoint(centerOfMass.position);
			
		}
		
	}
	
		
	
	private void SetupGears () {
		
		gearSpeeds = new float[numberOfGears + 1];
		engineForceValues = new float[numberOfGears + 1];
		
		
		// Each gear spans a fixed 20% of topSpeed regardless of numberOfGears, and gears 0 and 1
		// share the first band. With topSpeed 50 and 5 gears the limits are 10, 10, 20, 30, 40,
		// 50.
		float gearSpeedFraction = 0.2f;
		
		for (int i = 0; i <= numberOfGears; i++) {
			
		
			if (i > 1)
			{
				gearSpeeds[i] = topSpeed * gearSpeedFraction + gearSpeeds[i-1];
			}
			else
			{
				gearSpeeds[i] = topSpeed * gearSpeedFraction;			
			}
			
			engineForceValues[i] = SpeedToEnginePower(gearSpeeds[i]);
			
			
		}
		
		EngineForceMax = SpeedToEnginePower(topSpeed);
		engineForceRear = SpeedToEnginePower(TopRearSpeed);
				
	}
	
	protected void CheckHandbrake () {
		
		if (handbrake) {
			
			// The handbrake halves sideways drag at once, from 30 to 15, so the car can slide.
			dragMultiplier.x = initialDragMultiplierX * handbrakeXDragFactor;
			
			
		} else {
			
			// After release, sideways drag grows by half of itself per second, clamped between the
			// handbraked and full values; from 15 back to 30 takes about 1.4 seconds.
			dragMultiplier.x = Mathf.Clamp(dragMultiplier.x + dragMultiplier.x * Time.deltaTime / 2, initialDragMultiplierX * handbrakeXDragFactor, initialDragMultiplierX);
			
			handbrakeDirection = 0;
			
		}
		
	}
	
	
	private void CarIsFlipped () {

		// A z angle in this range means the car is rolled more than 80 degrees to either side.
		if (tform.localEulerAngles.z > 80 && tform.localEulerAngles.z < 280)
		{
			resetTimer += Time.deltaTime;
			
		} else {
			
			resetTimer = 0;
			
		}
		
		if (resetTimer > resetTime) {
			
			FlipCar();
		
		}
	
	}
	
	private void FlipCar () {
		

		// Keeps the heading but makes the car upright, then lifts it and stops all motion and
		// engine power.
		tform.rotation = Quaternion.LookRotation(tform.forward);
		tform.position += Vector3.up * 0.5f;
		rbody.velocity = Vector3.zero;
		rbody.angularVelocity = Vector3.zero;
		resetTimer = 0;
		currentEnginePower = 0;
		
	}
	
	
	private void UpdateWheelGraphics (Vector3 relativeVelocity) {
		
		wheelCount = -1;
		
		foreach (Wheel wheel in wheels) {
			
			wheelCount++;
			
			WheelCollider wheelCollider = wheel.Collider;
			
			WheelHit wheelhit = new WheelHit();
			
			
			if (wheelCollider.GetGroundHit(out wheelhit)) {
				
				// Places the graphic along the collider's up axis at the hit point's local height
				// plus the radius, so the tire rests on the contact point as the suspension
				// compresses.
				wheel.WheelGraphic.localPosition = wheelCollider.transform.up * (wheelCollider.radius + wheelCollider.transform.InverseTransformPoint(wheelhit.point).y);
				
				wheel.WheelVelo = rbody.GetPointVelocity(wheelhit.point);
				wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection(wheel.WheelVelo);
			
			} else {
				
				// Airborne wheels hang at full suspension extension.
				wheel.WheelGraphic.position = wheelCollider.transform.position + ( - wheelCollider.transform.up * suspensionRange);
				
				if (wheel.SteerWheel)
				{
					wheel.WheelVelo *= 0.99f;					
				}
				else
				{
					// Drive wheels react to throttle in the air: the factor is 0.99 at boost 0,
					// 1.0 at boost 0.5 and 1.01 at boost 1, where the spin grows.
					wheel.WheelVelo *= 0.99f + boost * 0.02f;					

				}
				
				wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection(wheel.WheelVelo);
				
				
			}
			

			if (wheel.SteerWheel) {
				
				Vector3 wheelParentRotation = wheel.WheelGraphic.parent.localEulerAngles;
				// Turning the collider object also turns the direction that ApplyBoost pushes
				// along for the first wheel.
				wheelParentRotation.y = steer * maximumTurn;
				wheel.WheelGraphic.parent.localEulerAngles = wheelParentRotation;
				
				// Ground speed over radius is radians per second, converted to degrees for this
				// frame. At speed 10 and radius 0.5 that is 20 rad/s, about 1146 degrees per
				// second.
				wheel.TireGraphic.Rotate(Vector3.right * (wheel.GroundSpeed.z / wheelCollider.radius) * Time.deltaTime * Mathf.Rad2Deg);
				
			} else if (!handbrake && wheel.DriveWheel) {
				
				// Drive wheels stop spinning visually while the handbrake is held.
				wheel.TireGraphic.Rotate(Vector3.right * (wheel.GroundSpeed.z / wheelCollider.radius) * Time.deltaTime * Mathf.Rad2Deg);
				
			}

		}
		
	}
	
	
	private void UpdateGear (Vector3 relativeVelocity) {
		
		// select a gear based upon current speed
		if (boost < 0 && relativeVelocity.z < 0)
		{
			// Reverse gear only with negative input while already rolling backwards.
			currentGear = 0;
		}
		else 
		{
			int i = 1;
			// Stops at the first gear whose limit is not below the forward speed, capped at
			// numberOfGears. With limits 10, 10, 20, 30, 40, 50, speed 25 gives gear 3 and any
			// speed up to 10 gives gear 1.
			for (i = 1; relativeVelocity.z > gearSpeeds[i] && i < gearSpeeds.Length - 1; i++)
			{
			}
			currentGear = i;
			
		}
		
	}

	private void UpdateDrag (Vector3 relativeVelocity) {
		
		// Each component is squared but keeps the sign opposite to the velocity, so drag always
		// opposes motion and grows quadratically.
		Vector3 squaredVelocity = new Vector3(
			-relativeVelocity.x * Mathf.Abs(relativeVelocity.x), 
			-relativeVelocity.y * Mathf.Abs(relativeVelocity.y),
			-relativeVelocity.z * Mathf.Abs(relativeVelocity.z));
		
		Vector3 drag = Vector3.Scale(dragMultiplier, squaredVelocity);
		
		// True while the handbrake is held or its sideways drag is still recovering.
		if (initialDragMultiplierX > dragMultiplier.x) {
			
			if (relativeVelocity.magnitude > 0) {
				// Sideways drag is divided by speed / (topSpeed / 2): halved at topSpeed and
				// raised below half of topSpeed.
				drag.x /= (relativeVelocity.magnitude / (topSpeed / (1f + 2f * handbrakeXDragFactor)));
			}
			// Forward drag is doubled when moving straight along the heading and unchanged when
			// sliding fully sideways.
			drag.z *= 1 + Mathf.Abs(Vector3.Dot(rbody.velocity.normalized, tform.forward));
			
			// Adds a term along the Rigidbody's velocity, scaled by the fraction of topSpeed
			// reached, capped at 1.
			drag += rbody.velocity * Mathf.Clamp01(rbody.velocity.magnitude / topSpeed);
			
		} else {
			// At zero speed this quotient is not finite, but this branch runs only with the
			// handbrake off, and lateral speed is then below 5, so the next check replaces drag.x.
			drag.x *= topSpeed / relativeVelocity.magnitude;
		}
		
		if (Mathf.Abs(relativeVelocity.x) < 5f && !handbrake) {
			
			// Slow sideways motion gets linear damping of 20 per unit of speed, so small drifts
			// die out instead of fading quadratically.
			drag.x = -relativeVelocity.x * 20;
			
		}
		
		drag.x *= 1.5f;
		
		// Scaling by mass makes the drag's effect independent of the car's mass.
		rbody.AddForce(tform.TransformDirection(drag) * rbody.mass * Time.deltaTime);
		
	}
	
	
	private void UpdateFriction (Vector3 relativeVelocity) {
		
		float relVelo = Mathf.Abs (relativeVelocity.x);
		float relZVelo = 0;
		
		// Forward speed costs grip only when it opposes the input; Mathf.Sign(0) is 1, so zero
		// input counts as forward.
		if (!HaveTheSameSign(relativeVelocity.z, boost)) {
			relZVelo = (relativeVelocity.z * relativeVelocity.z);
		}
		
		// Grip falls by 10 per unit of slip at the peak and by 20 at the asymptote, floored at
		// friction / 6. With friction 60, lateral speed 2 and no opposing motion, the values are
		// 40 and 20.
		wfc.extremumValue = Mathf.Clamp(friction - ((relVelo + relZVelo) * 10), (friction / 6), friction);
		wfc.asymptoteValue = Mathf.Clamp(friction - ((relVelo + relZVelo) * 20), (friction / 6), friction);
		
		float brakeTorque = 0;
		
		// Coasting below speed 10 gives a holding brake of 500 at rest, falling to 0 at 10; speed
		// 6 gives 200.
		if (boost == 0 && Mathf.Abs(relativeVelocity.z) < 10) {
			
			brakeTorque = 500 - 50 * Mathf.Abs(relativeVelocity.z);
			
		}
		
		foreach (Wheel wheel in wheels) {
			wheel.Collider.sidewaysFriction = wfc;
			wheel.Collider.forwardFriction = wfc;
			wheel.Collider.brakeTorque = brakeTorque;
		}
	
	}
	
	
	private void CalculateEnginePower (Vector3 relativeVelocity) {
		
		// The power ceiling grows linearly with gear: zero in gear 0, EngineForceMax in top gear.
		float forceMax = EngineForceMax * currentGear / numberOfGears;
		
		// Integer division: with 5 gears the multiplier is 2 in gear 0 and 1 in every forward
		// gear.
		int accelMult = Mathf.Clamp( (numberOfGears / (currentGear + 2)), 1 ,3);
		
		if (handbrake) {
			
			// With the handbrake on, power still builds in gears 0 and 1 for any nonzero input;
			// otherwise it drops by 500 per second to zero.
			if (currentGear < 2 && boost != 0)
			{
				currentEnginePower = Mathf.Clamp(currentEnginePower + Time.deltaTime * accel * accelMult, - engineForceRear, forceMax);
				
			}
			else
			{
				currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * 500, 0, forceMax);					

			}
			
			
		}
		else if (boost > 0)
		{
			
			// The gear is at least 1 whenever boost is positive, because UpdateGear picks 0 only
			// for negative input.
			if (currentGear > 0)
			{
				currentEnginePower = Mathf.Clamp(currentEnginePower + Time.deltaTime * accel * accelMult , - engineForceRear, forceMax);				
			}
			
			
		}
		else if (boost == 0) {
			
			currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * 500, 0, forceMax);
			
		}
		else if (boost < 0) {
			
			if (relativeVelocity.z > 0) {
				
				// Braking while moving forward removes power times deltaTime each step, so power
				// decays toward zero rather than reversing.
				currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * currentEnginePower, 0, forceMax);
				
			}
			else
			{
				// Stopped or rolling back with negative input builds reverse power at accel per
				// second, down to -engineForceRear.
				currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * accel, - engineForceRear, 0);				
			}
			
		}
		
		// If the car was moving faster than 1 along its heading and its squared speed has dropped
		// below half of the previous value (speed down by more than about 29%), engine power is
		// cut to zero.
		if (Mathf.Abs(tform.InverseTransformDirection(rbodyVelocity).z) > 1) {
			
			if (Mathf.Abs(rbodyVelocity.sqrMagnitude * 0.5f) > Mathf.Abs(rbody.velocity.sqrMagnitude)) {
				
				currentEnginePower = 0;
				
			}
			
			
			
		}
		
		// Stored only here, so the sample comes from the last step in which a drive wheel was
		// grounded.
		rbodyVelocity = rbody.velocity;
		
		// In gear 0 forceMax is 0, so reverse power is relative to engineForceRear.
		relativeEnginePower = Mathf.Abs(currentEnginePower / (currentGear == 0 ? engineForceRear : forceMax)) * (1 + currentGear / 3);
		
	}
	
	
	private void CalculateState () {

		// Both flags are rebuilt every step and are true only when at least one wheel of that role
		// touches ground.
		canDrive = false;
		canSteer = false;

		foreach (Wheel wheel in wheels) {

		    if (wheel.Collider.isGrounded) {

				if (wheel.SteerWheel) canSteer = true;
				if (wheel.DriveWheel) canDrive = true;

			}

		}

	}
	
	
	private void ApplyBoost (bool canDrive, Vector3 relativeVelocity) {
		
		
		float force = 0;
		
		if (canDrive) {
			
			
			// determine the driving forces
			
			if (boost != 0 && !HaveTheSameSign(boost, relativeVelocity.z))
			{
				// Input that opposes motion applies a strong force of 300 per unit of input per
				// unit of mass; zero speed counts as forward motion.
				force = boost * rbody.mass * 300;
			}
			else if (boost == 0)
			{
				force = - Mathf.Sign(relativeVelocity.z) * rbody.mass;
			}
			else
			{
				force = currentEnginePower * rbody.mass;
			}
			
			
			
			if (currentGear < 2){
				
				// In gears 0 and 1 the force is amplified at low speed: with a gear limit of 10 it
				// is multiplied by 10 at rest, by 1 at speed 9, and by less above that.
				force *= gearSpeeds[currentGear] / (Mathf.Abs(relativeVelocity.z) + 1);
				
				
			}
			
			
		}
		
		if (handbrake) {
			
			// The handbrake adds its own small retarding push, grounded or not.
			force += - Mathf.Sign(relativeVelocity.z) * rbody.mass;
			
		}
		
		
		// Pushes along the first wheel's collider object, which UpdateWheelGraphics turns by the
		// steer angle, so the driving force follows the wheels.
		rbody.AddForce(wheels[0].WheelGraphic.parent.forward * Time.deltaTime * force);
		
		
		
	}
	
	
	private void ApplySteering (bool canSteer, Vector3 relativeVelocity) {
		
		
		if (canSteer) {
			
			
			
			
			if (steer != 0) {
				
				
				// turn the car with the power of imagination
				// with real physics impulses it would be too hard to keep rolling and not sliding on the ground
				
			
				float calculatedTurnRad = turnRad / Mathf.Sin( (90 - steer * maximumTurn) * Mathf.Deg2Rad );
				
				// The radius widens with steer: steer 1 with maximumTurn 30 gives 3 / cos 30° ≈
				// 3.46. The yaw rate is forward speed over that radius, capped at ±(1 + mobility /
				// 5) rad/s.
				float desiredVelocity = Mathf.Clamp(relativeVelocity.z / calculatedTurnRad, - 1 - mobility / 5, 1 + mobility / 5);
				
				// Rotates the car about a pivot beside it, on the side given by the sign of steer,
				// by the yaw rate scaled again by steer, so small steer values turn much more
				// slowly.
				tform.RotateAround(tform.position + tform.right * calculatedTurnRad * steer,tform.up, desiredVelocity * Mathf.Rad2Deg * Time.deltaTime * steer);
				
				
				
			}
			
			// stabilize the car if sliding sideways
			rbody.angularVelocity = new Vector3(rbody.angularVelocity.x, Mathf.Clamp(rbody.angularVelocity.y - rbody.angularVelocity.y / 20, -5, 5), rbody.angularVelocity.z);
			
			
			// Requires at least two entries in frontWheels; the pivot is their midpoint.
			if (handbrake) {
				
				// if we are sliding to far too one side we should start turning into that side a little with the car
				// this creates the handbrake turn effect
				
				handbrakeDirection = Mathf.Clamp(rbody.angularVelocity.y * 5, -1, 1) * Mathf.Sign(relativeVelocity.z);
				
				// Yaw in degrees per second is speed * (1 - speed / topSpeed) * 5 *
				// handbrakeDirection: zero at rest and at topSpeed, largest at half of topSpeed.
				tform.RotateAround((frontWheels[0].position + frontWheels[1].position) * 0.5f, tform.up, rbody.velocity.magnitude * Mathf.Clamp01(1 - rbody.velocity.magnitude / topSpeed) * handbrakeDirection * Time.deltaTime * 5);
				
			}
			
			
		}
		
	}
		
	
	
	/// <summary>
	/// Fits a parabola, speed = a*p² + b*p + c, through three neighbouring table rows and solves it
	/// for the power p at the given speed.
	/// </summary>
	private float SpeedToEnginePower (float Speed) {
		
		List<STEP> steps = new List<STEP>();
		
		steps.Add(new STEP(2.236f,5));
		steps.Add(new STEP(3.162f,10));
		steps.Add(new STEP(4.472f,20));
		steps.Add(new STEP(5.916f,35));
		steps.Add(new STEP(7.071f,50));
		steps.Add(new STEP(10,100));
		steps.Add(new STEP(12.247f,150));
		steps.Add(new STEP(14.142f,200));
		steps.Add(new STEP(18.708f,350));
		steps.Add(new STEP(22.36f,500));
		steps.Add(new STEP(27.386f,750));
		steps.Add(new STEP(31.622f,1000));
		steps.Add(new STEP(38.7f,1500));
		steps.Add(new STEP(44.72f,2000));
		steps.Add(new STEP(50,2500));
		steps.Add(new STEP(59.16f,3500));
		steps.Add(new STEP(67.082f,4500));
		steps.Add(new STEP(77.46f,6000));
		steps.Add(new STEP(86.6f,7500));
		steps.Add(new STEP(94.86f,9000));
		steps.Add(new STEP(109.54f,12000));
		steps.Add(new STEP(122.47f,15000));
		
		int i = 1;
		
		// i stays within 1 to Count - 2, so rows i - 1, i and i + 1 always exist; speeds beyond
		// the table extrapolate from the last three rows.
		while (i < steps.Count - 2 && steps[i].Speed < Speed) {
			
			i++;
			
		}
		
		float[] parabola = GetParabolaMultipliers(steps[i - 1].EnginePower, steps[i - 1].Speed, steps[i].EnginePower, steps[i].Speed, steps[i + 1].EnginePower, steps[i + 1].Speed);
		
		float c = parabola[2] - Speed;
		
		float sqrt = Mathf.Sqrt( parabola[1] * parabola[1] - 4f * parabola[0] * c);
		
		// Takes the root (sqrt - b) / (2a). For speed 10 the search stops at i = 5, and rows (50,
		// 7.071), (100, 10), (150, 12.247) give a ≈ -0.000136, b ≈ 0.079, c ≈ 3.46; the result
		// rounds to 100.
		float power = (sqrt - parabola[1])	/ (2 * parabola[0]);
		
		return Mathf.RoundToInt(power);
		
	}
	



	/// <summary>
	/// Returns [a, b, c] of y = a*x² + b*x + c through three points; the x values must be distinct,
	/// because the denominators are x2 - x1 and (x3 - x1)(x3 - x2).
	/// </summary>
	protected float[] GetParabolaMultipliers(float x1, float y1, float x2, float y2, float x3, float y3)
	{
		float[] parabola = new float[3];
		
	    parabola[0] = ( y3 - (x3 * (y2 - y1) + x2 * y1 - x1 * y2) / (x2 - x1) )
	              / ( x3 * (x3 - x1 - x2) + x1 * x2);
	
	    parabola[1] = (y2 - y1) / (x2 - x1) - parabola[0] * (x1 + x2);
	
	    parabola[2] = (x2 * y1 - x1 * y2) / (x2 - x1) + parabola[0] * x1 * x2;
		
		return parabola;
	    
	}


	/// <summary>
	/// Mathf.Sign returns 1 for zero, so zero matches any positive value.
	/// </summary>
	private bool HaveTheSameSign (float first, float second) {
		
		return Mathf.Sign(first) == Mathf.Sign(second);
		
	}
	
	/// <summary>
	/// Turn angle falls linearly from maximumTurn at rest to minimumTurn at half of topSpeed, then
	/// holds; with topSpeed 50, speed 12.5 gives 20.
	/// </summary>
	private float EvaluateSpeedToTurn (float speed) {
		
		if (speed > topSpeed / 2f) {
			
			return minimumTurn;
			
		}
		
		float normSpeed = 1 - speed / (topSpeed / 2f);
		
		return minimumTurn + normSpeed * (maximumTurn - minimumTurn);
		
	}
	
	/// <summary>
	/// Piecewise linear: 10 at 0 down to 1 at 1, then falling by 0.9 per unit, reaching 0.1 at 2.
	/// </summary>
	private float EvaluateNormPower (float normPower) {
		
		if (normPower < 1f) {
			
			return 10f - normPower * 9;
			
		} else {
			
			return 1.9f - normPower * 0.9f;			
		}

		
	}
	
	private float GetGearState () {
		
		Vector3 localDir = tform.InverseTransformDirection(rbody.velocity);
		
		// The previous gear's limit, or 0 in reverse.
		float lowerGearSpeed = currentGear == 0 ? 0 : gearSpeeds[currentGear - 1];
		
		return (localDir.z - lowerGearSpeed) / gearSpeeds[currentGear - (int)lowerGearSpeed] * (1 - currentGear * 0.1f) + currentGear * 0.1f;
		
	}


}
