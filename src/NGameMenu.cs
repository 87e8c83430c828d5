using UnityEngine;

/// <summary>
/// The game's menu. It is in Game until Collectioner reports the game won.
/// </summary>
public class NGameMenu : MonoBehaviour {

	public enum NGameMenuState { Game, Win }

	public static NGameMenu Instance;

	public NGameMenuState State;

	void Awake () {

		Instance = this;

	}

	public void OnWon () {

		State = NGameMenuState.Win;

	}
}
