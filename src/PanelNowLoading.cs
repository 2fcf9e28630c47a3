/*
 * Loading overlay on a MyPanel with a spinning icon, an optional cancel button and an optional
 * timeout. Open records the open time, wires the cancel button when the panel is first
 * initialized, starts a self-restarting coroutine that rotates the icon, and opens the panel.
 * Close fades out first and then stops the spin and deactivates the object. CloseImmediate does
 * this at once, and Awake calls it so the overlay starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(MyPanel))]
public class PanelNowLoading : MonoBehaviour {
  bool componentInited = false;
  Finder finder;
  GameObject loadingIconObj;
  bool loadingIconAnimating;

  MyPanel panel;
  public float fadeSpeed = 1.0f;
  public float rotateIntervalSec = 0.09f;
  System.Action timeoutAction = null;
  /// <summary>
  /// Together with openSec, a value of -1 means no timeout and not yet opened.
  /// </summary>
  float timeoutSec = -1f;
  float openSec = -1f;

  public float minSec = 1.0f;

  void Awake() {
    if (!componentInited) {
      InitComponent();
    }

    CloseImmediate();
  }

  void InitComponent() {
    if (componentInited) {
      return;
    }
    finder = new Finder(gameObject.transform);
    panel = GetComponent<MyPanel>();
    loadingIconObj = finder.Find("loadingicon");
  }

  public void Open() {
    if (!componentInited) {
      InitComponent();
    }

    Open(null);
  }

  public void Open(System.Action cancelAction, float timeoutSec = -1f, System.Action timeoutAction = null) {
    this.gameObject.SetActive(true);
    this.timeoutSec = timeoutSec;
    this.timeoutAction = timeoutAction;
    this.openSec = Time.time;

    if (!componentInited) {
      InitComponent();
    }

    gameObject.SetActive(true);

    // The init action is set only while the panel is not yet initialized, so the cancel button and
    // the handler it captures come from the Open call that initializes the panel.
    if (!panel.inited) {
      panel.fadeSpeed = fadeSpeed;
      panel.SetInitAction(() => {
        var cancelButton = panel.Find<Button>("Button_cancel");
        cancelButton.gameObject.SetActive(cancelAction != null);
        if (cancelAction != null) {
          cancelButton.onClick.AddListener(() => {
            loadingIconAnimating = false;
            panel.Close();
            cancelAction();
          });
        }
      });
    }

    loadingIconAnimating = true;
    StartCoroutine(NowLoadingAnimation());

    panel.Open();
  }

  IEnumerator NowLoadingAnimation() {
    // タイムアウトが有効になっている場合は、処理中止
    if ((timeoutSec != -1f) && (timeoutAction != null) && (openSec + timeoutSec < Time.time)) {
      timeoutAction();
      yield break;
    }
    
    yield return new WaitForSeconds(rotateIntervalSec);
    // Each step turns the icon 45°, so eight steps make one turn, which takes 0.72 s with the
    // default 0.09 s interval.
    loadingIconObj.transform.Rotate(0f, 0f, -45f);
    // Each step starts the next step as a new coroutine. Clearing loadingIconAnimating ends the
    // chain after the current wait.
    if (loadingIconAnimating) {
      StartCoroutine(NowLoadingAnimation());
    }
  }

  public void Close() {
    if (!componentInited) {
      InitComponent();
    }
    // The icon keeps spinning until the fade-out finishes.
    panel.Close(() => {
      loadingIconAnimating = false;
      gameObject.SetActive(false);
    });
  }

  public void CloseImmediate() {
    if (!componentInited) {
      InitComponent();
    }

    panel.CloseImmediate();
    loadingIconAnimating = false;
    gameObject.SetActive(false);
  }
}
