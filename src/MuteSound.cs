/*
 * Every frame, mutes this object's AudioSource unless sound is enabled in UserSettings and the
 * menu state is Game.
 */
using UnityEngine;

public class MuteSound : MonoBehaviour {

	void Update () {
		
		if (UserSettings.SoundEnabled == false)
		{
			gameObject.transform.GetComponent<AudioSource>().mute = true;
		}
		else if((UserSettings.SoundEnabled == true) && (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Game))
		{
			gameObject.transform.GetComponent<AudioSource>().mute = false;
			
		}else if((UserSettings.SoundEnabled == true) && (NGameMenu.Instance.State != NGameMenu.NGameMenuState.Game))
		{
			gameObject.transform.GetComponent<AudioSource>().mute = true;
		}
	}
}
