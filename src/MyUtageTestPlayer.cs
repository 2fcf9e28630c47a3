/*
 * Plays the inspector's scenarioName through the linked MyUtagePlayer on request.
 */
using UnityEngine;

public class MyUtageTestPlayer : MonoBehaviour
{
    public string scenarioName;
    public MyUtagePlayer myUtagePlayer;

	void Start () {
	}

    public void Play()
    {
        myUtagePlayer.Play(scenarioName);
    }
}
