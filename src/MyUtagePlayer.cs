/*
 * Plays Utage scenarios over the main and library screens and persists whether one is in progress.
 * Play fades the BGM and the screen, then hands off to CoPlayEngine2, while StartImmediate skips
 * those fades. CoPlayEngine2 starts the scenario, records its name, waits for it to end, then
 * restores the screen, BGM and buttons and saves. Because isUtagePlaying and the scenario name are
 * saved, CheckResumeScenarioAndPlay can replay an interrupted scenario on the next launch.
 */
using UnityEngine;
using System.Collections;
using Utage;
using System.Collections.Generic;
using SpriteColorExtenstion;
using UnityEngine.UI;
using System;

public class MyUtagePlayer : SaveDataManager.PartialStore
{
    public bool isPlaying { get { return isUtagePlaying; } }
    private bool isUtagePlaying;

    [Header("フェードアウトカラー")]
    public Color fadeColor;
    private Color preFadeColor;

    private string utagePlayingScenarioName = string.Empty;

    [Header("参照")]
    public SoundManager soundManager;
    public Fader fader;
    public MainScreen mainScreen;
    public LibraryScreen libraryScreen;
    public ButtonStateManager buttonStateManager;
    public AdvEngine utageEngine;
    public LevelHelper levelHelper;
    public List<int> skipButtonOffLevels;
    public List<Button> skipButtons;
    public SaveDataManager saveDataManager;

    public MyPanel lastChoicePanel;
    private bool lastChoiceMode;

    // Use this for initialization
    void Start () {
	
	}

    public void Play(string scenarioName, System.Action onComplete = null, bool playByLibrary = false)
    {
        var isActive = true;
        // Skip buttons are hidden when the current level appears in skipButtonOffLevels and shown
        // otherwise.
        foreach (var lv in skipButtonOffLevels)
        {
            if (levelHelper.level == lv)
            {
                isActive = false;
                break;
            }
        }
        foreach (var skb in skipButtons)
        {
            skb.gameObject.SetActive(isActive);
        }

        StartCoroutine(CoPlayEngine(scenarioName, onComplete, playByLibrary));
    }

    private IEnumerator CoPlayEngine(string scenarioName, System.Action onComplete = null, bool playByLibrary = false)
    {
        while (utageEngine.IsWaitBootLoading)
        {
            yield return null;
        }

		buttonStateManager.Set(false);
        soundManager.BGMFadeOut();

        // The fader's color is swapped to fadeColor for the scenario and restored from
        // preFadeColor after the closing fade-out.
        preFadeColor = fader.color;
		fader.color = fadeColor;
        fader.FadeIn(() => {
            mainScreen.gameObject.SetActive(false);
            libraryScreen.gameObject.SetActive(false);

            StartCoroutine(CoPlayEngine2(scenarioName, onComplete, playByLibrary));
        });
    }

    public void StartImmediate(string scenarioName, System.Action onComplete = null, bool playByLibrary = false)
    {
        // Unlike Play, this leaves skip buttons and BGM untouched and covers the screen at once.
        buttonStateManager.Set(false);
        mainScreen.gameObject.SetActive(false);
        libraryScreen.gameObject.SetActive(false);

        preFadeColor = fader.color;
		fader.color = fadeColor;
        fader.FadeInImmediate();

        StartCoroutine(CoPlayEngine2(scenarioName, onComplete, playByLibrary));
    }

    private IEnumerator CoPlayEngine2(string scenarioName, System.Action onComplete = null, bool playByLibrary = false)
    {
        while (utageEngine.IsWaitBootLoading)
        {
            yield return null;
        }

        utageEngine.StartGame(scenarioName);
        // Set right after StartGame, so a save made mid-scenario records the scenario as in
        // progress.
        isUtagePlaying = true;
        utagePlayingScenarioName = scenarioName;

        while (!utageEngine.IsEndScenario)
        {
            yield return null;
        }

        // Last-choice exit: the panel opens and the coroutine stops. onComplete, the BGM fade-in,
        // the button re-enable, the color restore and the save below do not run, and
        // isUtagePlaying stays true.
        if (lastChoiceMode)
        {
            lastChoiceMode = false;
            fader.FadeOutImmediate();
            lastChoicePanel.Open();
            yield break;
        }

        soundManager.BGMFadeIn();
        if (playByLibrary)
        {
            libraryScreen.gameObject.SetActive(true);
        }
        else
        {
            mainScreen.gameObject.SetActive(true);
        }
        // Cleared before the save below, so the next launch does not replay this scenario.
        isUtagePlaying = false;
		if (onComplete != null)
        {
			onComplete();
		}

		fader.FadeOut(() => { buttonStateManager.Set(true); fader.color = preFadeColor; });

        saveDataManager.Save();
    }

    /// <summary>
    /// 再生途中のシナリオがあるかチェックして、あったら再開し、trueを返す。
    /// 再生途中のシナリオがなければfalseを返す。
    /// </summary>
    /// <param name="onCompelete"></param>
    /// <returns></returns>
    public bool CheckResumeScenarioAndPlay(System.Action onCompelete = null)
    {
        // The replay goes through Play, so it fades and checks skip buttons like a normal start.
        if (isUtagePlaying)
        {
            mainScreen.gameObject.SetActive(false);
            Play(utagePlayingScenarioName, onCompelete);
            return true;
        }
        return false;
    }

    public void OnTapSkip()
    {
        utageEngine.EndScenario();
    }

    public void OpenLastChoiceDialog()
    {
        lastChoiceMode = true;
    }

    public override void Load(SaveDataManager.MyStore store)
    {
        isUtagePlaying = store.GetBool("isUtagePlaying");
        utagePlayingScenarioName = store.GetString("utagePlayingScenarioName");
    }

    public override void Save(SaveDataManager.MyStore store)
    {
        store.Set("isUtagePlaying", isUtagePlaying);
        // An empty name is not written, which leaves any stored name in place.
        if (!string.IsNullOrEmpty(utagePlayingScenarioName))
        {
            store.Set("utagePlayingScenarioName", utagePlayingScenarioName);
        }
    }

}
