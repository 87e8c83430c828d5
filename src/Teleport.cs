/*
 * Any collider entering this object's trigger makes the assigned controller run Reload.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {
	public GameController gc;

	void OnTriggerEnter() {
		gc.Reload();
	}
}
