/*
 * Returns to the title scene: it disables the buttons, fades, turns the buttons back on, resets
 * the game state and loads the "Title" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StagingHelper : MonoBehaviour {

	public MainScreen mainScreen;
	public ButtonStateManager buttonStateManager;

	void Start () {
	}
	public void TurnToFirstGameStatus() {
	
		// Looks up objects by exact name, so renaming CommonSceneManager or GameStateManager in
		// the scene breaks this call.
		var csm = GameObject.Find("CommonSceneManager").GetComponent<CommonSceneManager>();

		buttonStateManager.Set(false);

		csm.fader.FadeIn(() => {
			buttonStateManager.Set(true); //once set true for fadein

			var gsm = GameObject.Find("GameStateManager")
				.GetComponent<GameStateManager>();
			gsm.Reset();

			SceneManager.LoadScene("Title");
		});
	}
}
