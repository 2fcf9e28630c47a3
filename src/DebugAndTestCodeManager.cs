/*
 * Plays a Utage scenario from a test button. It waits for the engine to finish boot loading, then
 * locks the buttons, fades the BGM out and fades the screen, and hides the main screen. It runs
 * the scenario until it ends, then brings back the BGM, the main screen and the buttons. The work
 * is split into two coroutines because the second one has to start from the fader's callback.
 */
using UnityEngine;
using System.Collections;
using Utage;
using UnityEngine.UI;

public class DebugAndTestCodeManager : MonoBehaviour {

    [Header("参照")]
    public DevelopSetting developSetting;
    public StagingHelper stagingHelper;
    public Text text_debug;
    [Header("宴テスト")]
    public SoundManager soundManager;
    public Fader fader;
    public MainScreen mainScreen;
    public LibraryScreen libraryScreen;
    public ButtonStateManager buttonStateManager;
    public AdvEngine utageEngine;

    // Use this for initialization
    void Start () {
	
	}


    private void UtageStart(string scenarioName)
    {
        StartCoroutine(CoPlayEngine(scenarioName));
    }

    IEnumerator CoPlayEngine(string scenarioName)
    {
        // 画面変更演出が入るので、エンジンが反応するまで待つ
        while (utageEngine.IsWaitBootLoading)
        {
            // yield return 0 resumes on the next frame, so this polls once per frame.
            yield return 0;
        }

        buttonStateManager.Set(false);
        soundManager.BGMFadeOut();
        fader.FadeIn(() =>
        {
            mainScreen.gameObject.SetActive(false);
            // A lambda cannot yield, so the wait for the scenario to end runs as a new coroutine
            // started from inside the fade callback.
            StartCoroutine(CoPlayEngine2(scenarioName));
        });
    }

    IEnumerator CoPlayEngine2(string scenarioName)
    {
        // さくエンジン起動
        utageEngine.StartGame(scenarioName);
        while (!utageEngine.IsEndScenario)
        {
            yield return 0;
        }

        soundManager.BGMFadeIn();
        mainScreen.gameObject.SetActive(true);
        fader.FadeOut(
            () =>
            {
                // The buttons stay disabled from before the first fade until this FadeOut
                // callback, which covers the whole scenario.
                buttonStateManager.Set(true);
            }
        
        );
    }


    public void ButtonTestFx1()
    {
        UtageStart("MyScenario01");
    }

    public void ButtonTestFx2()
    {
    }

    public void ButtonTestFx3()
    {
        Debug.Log("TODO: UTAGE");
    }

    /// <summary>
    /// 課金テスト
    /// </summary>
    public void ButtonTestGet1000Coin()
    {
        Debug.Log("TODO: UnityIAP");
    }

    private void unuses20160724()
    {
    }

    public void ButtonTestClicked()
    {
        Debug.Log("test clicked");
    }

    public void unuses()
    {
    }

    public void ButtonTestPlayI18nSound()
    {
    }

}
