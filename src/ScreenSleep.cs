/*
 * Stops the device screen from sleeping once this component starts running.
 */
using UnityEngine;

public class ScreenSleep : MonoBehaviour {
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
