/*
 * Works out the player's level by comparing mainSaveData.experience with a list of experience
 * thresholds built from gameSetting.levelSettings. From that level it derives the progress shown
 * in the slider and text, and the level getter caches its result by the experience value it was
 * computed for. UpExperience adds experience. If the level rises, it reports the rise, plays the
 * previous level's level-up scenario and afterwards refreshes characters, icon, BGM and ads;
 * otherwise it unlocks the buttons and counts up an ad.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelHelper : MonoBehaviour {

    public DevelopSetting developSetting;
    public GameSetting gameSetting;
    public ButtonStateManager buttonStateManager;
    public MainSaveData mainSaveData;
    public CharaManager charaManager;
    public SoundManager soundManager;
    public AdManager adManager;
    public ItemManager itemManager;
    public MyUtagePlayer myUtagePlayer;
    public Text text_item;
    public Text text_exp;
    public Slider slider_exp;
    public i18nTextSetting experienceIndicatorText;
    public ExpIndicatorTexture expIndicatorTexture;

    private List<int> _needExps;

	// Use this for initialization
	void Start()
    {

    }

    private int _lastCheckLevel = -1;
    private int _lastCheckExperience = -1;

    /// <summary>
    /// 現在レベルを取得
    /// </summary>
    public int level
    {
        get
        {
            if (_lastCheckExperience == mainSaveData.experience.intvalue)
            {
                return _lastCheckLevel;
            }

            // Counts thresholds up to and including the first one above the experience. Example:
            // list [0, 10, 30] with experience 15 gives 0, then 1, then 2, where 15 < 30 breaks,
            // so the level is 2. When no entry breaks the loop, the level is the last index; an
            // empty list gives -1.
            int i = -1;

            foreach (var needExp in needExps)
            {
                i += 1;

                if (mainSaveData.experience.intvalue < needExp)
                {
                    break;
                }
            }

            _lastCheckExperience = mainSaveData.experience.intvalue;
            _lastCheckLevel = i;

            return i;
        }
    }

    /// <summary>
    /// レベルのキャッシュ状態をクリアします.
    /// </summary>
    public void ResetCheckedCache()
    {
        _lastCheckExperience = -1;
    }

    /// <summary>
    /// レベルが最大値であればtrue
    /// </summary>
    public bool isLevelMax
    {
        get
        {
            // Maximum level is recognised by a -1 threshold. With list [0, 10, 30, -1] and
            // experience 50, no entry breaks the loop, the level is 3 and needExps[3] is -1.
            return nextLevelExp == -1;
        }
    }

    /// <summary>
    /// 次レベルに必要な経験値総数を取得
    /// </summary>
    private int nextLevelExp
    {
        get
        {
            return needExps[level];
        }
    }

    /// <summary>
    /// 現在レベルにおいての、次のレベルまでに必要な経験値を取得
    /// </summary>
    public int nextLevelExpInCurrentLevel
    {
        get
        {
            return nextLevelExp - currentLevelExp;
        }
    }

    /// <summary>
    /// 現在レベルに到達する最低経験値を取得
    /// </summary>
    public int currentLevelExp
    {
        get
        {
            // Requires a level of at least 1; level 0 would index -1 and throw.
            return needExps[level - 1];
        }
    }

    /// <summary>
    /// 現在レベルで既に獲得している経験値
    /// </summary>
    public int expInCurrentLevel
    {
        get
        {
            return mainSaveData.experience.intvalue - currentLevelExp;
        }
    }

    public float ExpToSliderValue()
    {
        // Example: list [0, 10, 30] and experience 15 give level 2, expInCurrentLevel 15 - 10 = 5
        // and nextLevelExpInCurrentLevel 30 - 10 = 20, so the result is 0.25.
        return (float)expInCurrentLevel / nextLevelExpInCurrentLevel;
    }

    /// <summary>
    /// レベルに必要な経験値を取得.
    /// </summary>
    private List<int> needExps
    {
        get
        {
            // Built once and kept. ResetCheckedCache does not clear it, so later changes to
            // levelSettings or to the debug flags are not picked up.
            if (_needExps == null)
            {
                var _nextLevelNeedExps = new List<int>();

                foreach (var lvset in gameSetting.levelSettings)
                {
                    _nextLevelNeedExps.Add(lvset.nextLevelExp);
                }


                if (developSetting.debugMode && developSetting.instantLevelupMode)
                {
                    _needExps = Experience.GetTotalExpsInInstantLevelupMode(_nextLevelNeedExps, gameSetting.eatExperience);
                }
                else
                {
                    _needExps = Experience.GetTotalExps(_nextLevelNeedExps);
                }
            }

            return _needExps;
        }
    }

    public void UpExperience(int amount)
    {
        if (amount == 0)
        {
            Debug.LogWarning("TODO: 表示更新目的でのUpExperience(0)はUpdateExperienceAndItemSec()に置き換えてください。");
        }

        //経験値増
        int prevLevel = this.level;
        // The level was read just before this add, so comparing it afterwards shows whether the
        // level rose.
        mainSaveData.experience += amount;

        // レベルが上がったら演出する
        if (this.level > prevLevel)
        {
            string description = "UpExperience Levelup()";
            var properties = new Dictionary<string, object>
            {
                {"newLevel", this.level},
                {"coin", itemManager.coin},
            };

            Utils.SendCustomEventToAnalytics(description, properties);


            var levelSetting = this.GetLevelSetting(prevLevel);
            // The scenario comes from the setting of the level just left; this branch does not
            // re-enable the buttons itself.
            myUtagePlayer.Play(levelSetting.utageScenarioWhenLevelup, () =>
            {
                //マスコットのレベルアップ演出
                charaManager.UpdateMutantAndCharaLevel();

                //経験値インジケーターアイコンを更新
                expIndicatorTexture.UpdateTextures();

                //BGMを元に戻す
                soundManager.PlayMainBGM();

                // インタースティシャル広告
                adManager.CountUpAndShowFullscreenAd(AdManager.InterstitialScene.LVUPComplete);
                
            });
        }
        else
        {
            //ボタン戻す
            buttonStateManager.Set(true);

            // インタースティシャル広告
            adManager.CountUpAndShowFullscreenAd(AdManager.InterstitialScene.OnGetExp, amount);
        }

        // Runs right away, before any level-up scenario has finished.
        UpdateExperienceAndItemSec();
    }

    public void UpdateExperienceAndItemSec()
    {
        //LifeTime更新
        text_item.text = itemManager.GetLeftTimeText();

        //経験値表示とスライダー更新
        slider_exp.value = ExpToSliderValue();

        // At maximum level the slider value is still computed against the -1 threshold; then the
        // slider is hidden and the text cleared.
        if (isLevelMax)
        {
            slider_exp.gameObject.SetActive(false);
            text_exp.text = string.Empty;
        }
        else
        {
            slider_exp.gameObject.SetActive(true);
            text_exp.text = experienceIndicatorText.Get()
                .Replace("[current]", expInCurrentLevel.ToString())
                .Replace("[next]", nextLevelExpInCurrentLevel.ToString());
        }
    }

    /// <summary>
    /// 指定レベル（省略時は現在レベル）の設定を取得
    /// </summary>
    public LevelSetting GetLevelSetting(int lv=-1)
    {
        if (lv == -1)
        {
            lv = level;
        }
        // Levels count from 1 and levelSettings from 0, so level 3 reads index 2; a level of 0
        // would read index -1 and throw.
        lv--;
        return gameSetting.levelSettings[lv];
    }
}
