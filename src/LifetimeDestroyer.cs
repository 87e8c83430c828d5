/*
 * Destroys its GameObject once more than LifeTime seconds have passed.
 */
using UnityEngine;

public class LifetimeDestroyer : MonoBehaviour {

	public float LifeTime;
	float timer;
	
	void Update () {
		
		if (timer > LifeTime) {
			
			Destroy(gameObject);
		} else {
			
			timer += Time.deltaTime;
			
		}
	}
}
