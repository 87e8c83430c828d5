/*
 * While the move animation plays, shifts this object 0.01 units along its local -x axis each
 * physics step.
 */
using UnityEngine;

public class PeopleFix : MonoBehaviour {	
	void FixedUpdate()
	{
		if (animation.IsPlaying("move")) {
			transform.Translate(-Vector3.right*0.01f);
		}
		
	}
}
