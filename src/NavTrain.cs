/*
 * Steers a CarEngine around a loop of waypoints, the children of navPointsParent, by setting boost
 * and steer each frame before base.Update runs. boost follows maxSpeedMult; when
 * maxBrakeFrictionMult is nonzero, it instead opposes the direction of travel until the car nearly
 * stops and is halted. Reload restores the start pose, clears both commands and restarts at the
 * first waypoint.
 */
using UnityEngine;

public class NavTrain : CarEngine {
	
	public int navPointDistance = 10;
	public int cnp = 0;
	int pnp;
	
	public float maxSpeedMult;
	public float maxSpeed;
	public float curSpeed;
	float curMaxSpeed;
	
	public float maxBrakeFrictionMult;
	public float maxBrakeFriction;
	public float curBrakeFriction;
	
	public bool boostEnabled;
	public bool brake;
	
	public float stopMinSpeed = 5;
	public float stopMaxSpeed = 10;
	public float stayTime = 3;
	
	Vector3 startPos;
	Quaternion startRot;
	
	public Transform navPointsParent;
	public Transform[] navPoints;
	
	float stayTimer;

	public override void Awake()
	{
		base.Awake();
		
		startPos = tform.position;
		startRot = tform.rotation;
	}
	public override void Start () {
		
		Transform[] children = navPointsParent.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren also returns the parent itself first, so index 0 is skipped and
		// the array holds only the children.
		navPoints = new Transform[children.Length-1];
		for(int i = 1;i<children.Length;i++)
		{
			navPoints[i-1] = children[i];
		}
		
		base.Start();
		
	}
	
	public override void Update () {

		
		if (maxBrakeFrictionMult == 0) {
			
			boost = maxSpeedMult;
			
			
		} else {
			
			// relativeVelocity here still holds the previous update's value, because base.Update
			// refreshes it afterwards.
			boost = maxBrakeFrictionMult * - Mathf.Sign(relativeVelocity.z);

			if (relativeSpeed < 0.05f) {
				
				boost = 0;
				
				
				rbody.velocity = Vector3.zero;
				
				
			}
			
		}

		if (boostEnabled) {
			
			boost *= 2;
			
		}
		Vector3 rel = tform.InverseTransformPoint( navPoints[cnp].position );  

		float angle = Mathf.Atan2( rel.x, rel.z ) * Mathf.Rad2Deg;  
		// Outside ±10 degrees steer is full lock; inside it is proportional, so 5 degrees gives
		// 0.5, meeting full lock at 10.
		if (Mathf.Abs(angle)>10) {
			steer = Mathf.Sign(angle);
		} else {
			steer = angle* 0.1f;
		}
		
		if (Vector3.Distance(tform.position,navPoints[cnp].position)<navPointDistance) {
			pnp = cnp;
			// Wraps to the first waypoint after the last one.
			cnp = cnp + 1< navPoints.Length ? cnp + 1 : 0;
		}

		base.Update();
	}
	
	
	
	public override void FixedUpdate () {
		

		
		base.FixedUpdate();
		
	}	

		public void Reload()
	{
		rbody.velocity = Vector3.zero;
		rbody.angularVelocity = Vector3.zero;
		tform.position = startPos;
		tform.rotation = startRot;
				
		maxBrakeFrictionMult = 0;
		maxSpeedMult = 0;
		cnp = 0;
	}
}
