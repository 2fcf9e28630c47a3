/*
 * Drives the main scene's startup and the app's pause, resume and quit handling. Start resets
 * debug objects and panels, refreshes character and level state, then takes one of three paths:
 * the opening scenario on the first counted launch, replay of an interrupted scenario, or straight
 * to the main screen. Each path starts a coroutine that waits for the Common scene, caches its
 * CommonSceneManager and plays the main BGM. Pausing or quitting saves the game, and once that
 * manager is cached it also schedules a local notification for when characters reach their
 * maximum.
 */
#define LOCAL_DEBUG

using UnityEngine;
using System.Collections;
using SpriteColorExtenstion;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Diagnostics;

public class LifeCycleManager : MonoBehaviour
{
    [HideInInspector]
    public CommonSceneManager commonSceneManager;

    [Header("参照")]
    public DevelopSetting developSetting;
    public GameSetting gameSetting;
    public MainScreen mainScreen;
    public i18nText i18nLocalNofificationMessage;
    public CharaManager charaManager;
    public Inventory inventory;
    public AdManager adManager;
    public MainSaveData mainSaveData;
    public SaveDataManager saveDataManager;
    public LevelHelper levelHelper;
    public StagingHelper stagingHelper;
    public SoundManager soundManager;
    public MyUtagePlayer myUtagePlayer;

    public GameObject FrontCanvasObj;
    public GameObject MainCanvasObj;
    public GameObject TestItems;
    public GameObject dummy_layout_800x1200_guide;
    public GameObject libraryScreen;
    public GameObject hidePanelSearchBase;

    public ExpIndicatorTexture expIndicatorTexture;

    public Text Debug_AppBuildNumberText;
    public Text Debug_AppVersionText;

	public Fader fader;

    /// <summary>
    /// One-shot flag: the next resume skips the ad popup and clears it. NonSerialized keeps it out
    /// of Unity serialization, so it starts false.
    /// </summary>
    [System.NonSerialized]
    public bool ignoreNextOnApplicationPause;

    public LifeCycleManager()
    {
    }

    /// <summary>
    /// Calls are compiled in only where LOCAL_DEBUG is defined, as it is at the top of this file.
    /// </summary>
    [Conditional("LOCAL_DEBUG")]
    public static void LOG(string str, string prefix = "MainCtl: ")
    {
        UnityEngine.Debug.Log(prefix + str);
    }

    /// <summary>
    /// Null until PlayMainBGMWhenCommonSceneLoaded finds the Common scene, so stop actions before
    /// then only save and log a warning.
    /// </summary>
    CommonSceneManager csm
    {
        get { return commonSceneManager; }
    }

    void Start()
    {
        if (developSetting.debugMode)
        {
            TestItems.SetActive(true);
        }
        else
        {
            TestItems.SetActive(false);
            dummy_layout_800x1200_guide.SetActive(false);
        }

        MainCanvasObj.SetActive(true);
        FrontCanvasObj.SetActive(true);

        // Panel表示状態を初期化
        var panels = hidePanelSearchBase.GetComponentsInChildren<MyPanel>(true);
        // The search includes inactive children, so hidden panels are reset as well.
        foreach (var panel in panels)
        {
            panel.CloseImmediate();
        }

        charaManager.UpdateMutantAndCharaLevel(-1);
        charaManager.mutant.gameObject.SetActive(true);

        levelHelper.UpdateExperienceAndItemSec();
        expIndicatorTexture.UpdateTextures();

        fader.FadeInImmediate();

		// MainSaveData.Load adds one to launchCount on every load, so 1 marks the first counted
		// launch. A debug powered new game adds two more and lands on 3, which skips the opening.
		if (mainSaveData.launchCount.intvalue == 1)
        {
            mainScreen.gameObject.SetActive(false);
            libraryScreen.SetActive(false);
            myUtagePlayer.StartImmediate(
                gameSetting.openingUtageScenarioName,
                () => { StartCoroutine(PlayMainBGMWhenCommonSceneLoaded()); }
            );
        }
        else
        {
            // Returns true only when a scenario was saved as still playing, and the callback runs
            // when that replay ends.
            var resumeEnabled = myUtagePlayer.CheckResumeScenarioAndPlay(() =>
            {
                mainScreen.gameObject.SetActive(true);
                StartCoroutine(PlayMainBGMWhenCommonSceneLoaded());
            });
            if (resumeEnabled)
            {
                mainScreen.gameObject.SetActive(false);
                libraryScreen.SetActive(false);
            }
            else
            {
                StartCoroutine(PlayMainBGMWhenCommonSceneLoaded());
                adManager.ShowIMobilePopup();
                mainScreen.gameObject.SetActive(true);
                libraryScreen.SetActive(false);
				// The fader was set fully in above. This path fades it out now, while the scenario
				// paths leave the fade to MyUtagePlayer.
				fader.FadeOut();
            }
        }

        levelHelper.UpdateExperienceAndItemSec();
    }

    IEnumerator PlayMainBGMWhenCommonSceneLoaded()
    {
        // Polls once a second, starting after the first wait, and keeps looping for as long as the
        // Common scene is not loaded.
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (SceneManager.GetSceneByName("Common").isLoaded)
            {
                // Caching the manager here lets SetApplicationStopActions schedule notifications.
                commonSceneManager = GameObject.Find("CommonSceneManager").GetComponent<CommonSceneManager>();
                soundManager.PlayMainBGM();
                break;
            }
        }
    }

    public void OnApplicationQuit()
    {
        SetApplicationStopActions();
    }

    public void OnApplicationPause(bool isPause)
    {
        // isPause false means the app is resuming.
        if (!isPause)
        {
            // Returns early without consuming ignoreNextOnApplicationPause, so a pending skip
            // stays set.
            if (inventory.viewEnabled)
            {
                return;
            }

            if (ignoreNextOnApplicationPause)
            {
                ignoreNextOnApplicationPause = false;
                return;
            }

            adManager.ShowIMobilePopup();
        }
        else
        {
            SetApplicationStopActions();
        }
    }

    private void SetApplicationStopActions()
    {
        // 1. 画面停止時はセーブデータを保存
        saveDataManager.Save();

        // Progress is saved before this check, so a stop that comes before the Common scene is
        // found still keeps progress and only skips the notification.
        if (charaManager != null && csm != null)
        {
            // 次のMAXキャラ最大までの秒数を取得
            var nextSec = charaManager.GetNextFullCharaSec();
            if (nextSec != 0f)
            {
                // MAXキャラ到達時刻にローカル通知を登録
                var notifiTime = System.DateTime.UtcNow;
                // The int cast drops fractions: 90.7 seconds adds 90.
                notifiTime = notifiTime.AddSeconds((int)nextSec);
                csm.fello.ScheduleLocalNotification(
                    i18nLocalNofificationMessage.GetCurrentLangDefault(),
                    notifiTime,
                    "chara_max"
                );
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning("SetApplicationStopActions(): charaManager is NULL. (stop app when booting?)");
        }
    }

}
