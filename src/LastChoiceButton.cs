/*
 * Closes the last-choice panel and plays the button's scenario through MyUtagePlayer, keeping the
 * buttons disabled until the player's completion callback turns them back on.
 */
using UnityEngine;

public class LastChoiceButton : MonoBehaviour {

    public string scenarioName;
    public MyUtagePlayer myUtagePlayer;
    public ButtonStateManager buttonStateManager;
    public MyPanel lastChoicePanel;

    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// バトルボタン
    /// </summary>
    public void Play()
    {
        buttonStateManager.Set(false);
        lastChoicePanel.Close();
        myUtagePlayer.Play(scenarioName, () =>
        {
            buttonStateManager.Set(true);
        }, false);
    }
}
