/*
 * Switches between the fp camera with the NavTrain active and the third-person cameras with an
 * animated train. ToFirstPerson acts only when not already in first person, enabling and reloading
 * NT; ToThirdPerson hides both again. Reload replays the arrival sound, restores tp_1 and at1_1,
 * and then returns to third person.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	public NavTrain NT;
	public Camera fp;
	public Camera tp_1;
	public Camera tp_2;
	bool station2 = false;
	public bool isFirstPerson = false;
	public AnimateTrain at1_1;
	public AnimateTrain at2_1;
	public AnimateTrain at1_2;
	public AnimateTrain at2_2;
	void Start () {
		SoundPlayer.PlaySound("trol_arrive",false);
		station2 = true;
		ToThirdPerson();
	}
	
	void Update () {
	}

	public void ToFirstPerson()
	{
		if (!isFirstPerson) {
			fp.gameObject.SetActive(true);
			tp_1.gameObject.SetActive(false);
			tp_2.gameObject.SetActive(false);
			at1_1.gameObject.SetActive(false);
			isFirstPerson = true;
			NT.gameObject.SetActive(true);
			NT.Reload();
			fp.depth = -1;
		}
	}
	public void ToThirdPerson()
	{
		fp.gameObject.SetActive(false);
		isFirstPerson = false;
		fp.depth = 1;
		NT.gameObject.SetActive(false);
	}
	public void Reload()
	{
		SoundPlayer.PlaySound("trol_arrive",false);
		at1_1.gameObject.SetActive(true);
		tp_1.gameObject.SetActive(true);
		at1_1.Reload();
		ToThirdPerson();
	}
}
