using UnityEngine;

/// <summary>
/// The train that is seen arriving at the station in third person.
/// </summary>
public class AnimateTrain : MonoBehaviour {

	/// <summary>
	/// Plays the arrival again from the start.
	/// </summary>
	public void Reload () {

		animation.Stop();
		animation.Play();

	}
}
