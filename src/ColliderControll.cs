/*
 * On contact and on each physics step the contact lasts, pushes rbody at other's position with
 * force equal to its mass, along other.right, or opposite when isRight is set.
 */
using UnityEngine;

public class ColliderControll : MonoBehaviour {
	public Rigidbody rbody;
	public Transform other;
	public bool isRight;
	void OnCollisionEnter(Collision col)
	{
		Debug.Log("1");
		if (isRight) {
			rbody.AddForceAtPosition(-other.right*rbody.mass,other.position);
		}
		else
		{
			rbody.AddForceAtPosition(other.right*rbody.mass,other.position);
		}

	}
	void OnTriggerExit(Collider col)
	{
	}
	void OnCollisionStay(Collision col)
	{
		Debug.Log("2");
		if (isRight) {
			rbody.AddForceAtPosition(-other.right*rbody.mass,other.position);
		}
		else
		{
			rbody.AddForceAtPosition(other.right*rbody.mass,other.position);
		}
	}

}
