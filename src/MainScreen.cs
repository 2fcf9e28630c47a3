/*
 * While the screen is enabled, one coroutine updates the characters and then checks the login
 * bonus once per second. The instance built in Awake is stopped on disable and resumes where it
 * paused on the next enable.
 */
using System.Collections;
using UnityEngine;

public class MainScreen : MonoBehaviour {

  IEnumerator mainLoop;
  public CharaManager charaManager;
  public PanelLoginBonus panelLoginBonus;

  void Awake () {
    mainLoop = SecondUpdater();
  }

  void OnEnable() {
    StartCoroutine(mainLoop);
  }

  void OnDisable() {
    StopCoroutine(mainLoop);
  }

  IEnumerator SecondUpdater() {
    while (true) {
      charaManager.MyUpdate();

      panelLoginBonus.CheckLoginBonus();

      yield return new WaitForSeconds(1f);
    }

  }
}
