/*
 * Persists the main progress values through SaveDataManager's PartialStore Load/Save pair. The
 * counters are XorInt objects created on first access, so the properties return a value even
 * before Load. Load fills every value from the store, creates a uuid when none is stored, counts
 * the launch, and in debug mode can apply a one-shot boosted new game from PlayerPrefs. Save
 * writes the same keys back, with used serials stored under numbered keys.
 */
#define LOCAL_DEBUG

using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;

public class MainSaveData : SaveDataManager.PartialStore
{
    public DevelopSetting developSetting;

	public CharaManager charaManager;
    public AdManager adManager;

    [HideInInspector]
    public bool lastAlternativeMutantSelected;
    [HideInInspector]
    public int interstitialExp;
    [HideInInspector]
    public string uuid;

    XorInt _launchCount;
    XorInt _experience;
    XorInt _dailyBonusContinuousDays;
    XorInt _dailyBonusLastRewardedYmdInt;
    [HideInInspector]
    public List<string> usedSerials = new List<string>(); // コピー防止用

    int launchCountSeed = 4567;
    int experienceSeed = 1234;
    int dailyBonusSeed = 3456;
    int dailyBonusLastRewardedYmdIntSeed = 4567;

    [Conditional("LOCAL_DEBUG")]
    public static void LOG(string str, string prefix = "MainSaveData: ")
    {
        UnityEngine.Debug.Log(prefix + str);
    }

    // Use this for initialization
	void Start()
	{
	}

    /// <summary>
    /// Each counter property creates its XorInt from its own seed field and 0 on first read while
    /// unset.
    /// </summary>
    public XorInt launchCount
    {
        get
        {
            if (_launchCount == null)
            {
                _launchCount = new XorInt(launchCountSeed, 0);
            }
            return _launchCount;
        }
        set
        {
            _launchCount = value;
        }
    }

    public XorInt experience
    {
        get
        {
            if (_experience == null)
            {
                _experience = new XorInt(experienceSeed, 0);
            }
            return _experience;
        }
        set
        {
            _experience = value;
        }
    }

    public XorInt dailyBonusContinuousDays
    {
        get
        {
            if (_dailyBonusContinuousDays == null)
            {
                _dailyBonusContinuousDays = new XorInt(dailyBonusSeed, 0);
            }
            return _dailyBonusContinuousDays;
        }
        set
        {
            _dailyBonusContinuousDays = value;
        }
    }

    public XorInt dailyBonusLastRewardedYmdInt
    {
        get
        {
            if (_dailyBonusLastRewardedYmdInt == null)
            {
                _dailyBonusLastRewardedYmdInt = new XorInt(dailyBonusLastRewardedYmdIntSeed, 0);
            }
            return _dailyBonusLastRewardedYmdInt;
        }
        set
        {
            _dailyBonusLastRewardedYmdInt = value;
        }
    }

    public override void Load(SaveDataManager.MyStore store)
    {
        // A missing or empty uuid gets a fresh GUID, which is passed to analytics and kept by the
        // next Save.
        uuid = store.GetString("uuid");
        if (string.IsNullOrEmpty(uuid))
        {
            uuid = System.Guid.NewGuid().ToString();
        }
        Utils.SetUserIdToAnalytics(uuid);

        // Each Load adds one to the loaded count, so a stored 4 becomes 5.
        launchCount = store.GetXorInt("launchCount", launchCount, 0);
        launchCount += 1;

        experience = store.GetXorInt("experience", experience, 0);
        // Only a fresh game (experience 0) in debug mode reads the PlayerPrefs flags. Both flags
        // are reset to 0 after reading, so the boost applies once.
        if (experience.intvalue == 0 && developSetting.debugMode)
        {
        	var powered = PlayerPrefs.GetInt("debug_poweredNewGame");
        	if (powered == 1)
            {
        	    PlayerPrefs.SetInt("debug_poweredNewGame", 0);
                // Adds two launches on top of the increment, so a first launch reads 3.
                launchCount += 2; // 少し進化したような状態

                var poweredExperience = PlayerPrefs.GetInt("debug_poweredNewGame_experience");
        	    PlayerPrefs.SetInt("debug_poweredNewGame_experience", 0);
                // A stored experience of zero leaves experience at 0.
                if (poweredExperience != 0)
        	    {
                    experience.intvalue = poweredExperience;
        	    }
        	}
        }

        dailyBonusContinuousDays = store.GetXorInt("dailyBonusContinuousDays", dailyBonusContinuousDays, 0);
        dailyBonusLastRewardedYmdInt = store.GetXorInt("dailyBonusLastRewardedYmdInt", dailyBonusLastRewardedYmdInt, 0);

        // The stored value goes straight into adManager, which is also where Save reads it from.
        adManager.interstitialExp = store.GetInt("interstitialExp");

        // usedSerial0へのKeyあり。なくなるまで保持しておくバラメータ
        usedSerials = new List<string>();
        // Reads usedSerial0, usedSerial1 and so on until the first missing key, capped at 99999
        // entries.
        for (var i = 0; i < 99999; i++)
        {
            if (!store.HasKey("usedSerial" + i))
            {
                break;
            }
            usedSerials.Add(store.GetString("usedSerial" + i));
        }

        lastAlternativeMutantSelected = store.GetBool("lastAlternativeMutantSelected");
    }

    public override void Save(SaveDataManager.MyStore store)
    {
        store.Set("uuid", uuid);
        store.Set("launchCount", launchCount);
        store.Set("experience", experience);
        store.Set("dailyBonusContinuousDays", dailyBonusContinuousDays);
        store.Set("dailyBonusLastRewardedYmdInt", dailyBonusLastRewardedYmdInt);

        // Keys are written densely from usedSerial0, matching Load's scan that stops at the first
        // gap.
        for (var i = 0; i < usedSerials.Count; i++)
        {
            store.Set("usedSerial" + i, usedSerials[i]);
        }

        store.Set("lastAlternativeMutantSelected", lastAlternativeMutantSelected);
        store.Set("interstitialExp", adManager.interstitialExp);
    }

    /// <summary>
    /// Clears only the selection flag, experience and the two CharaManager counters. Launch count,
    /// daily bonus data, uuid and used serials stay as they are.
    /// </summary>
    public void Reset()
    {
        lastAlternativeMutantSelected = false;
        experience.intvalue = 0;
        charaManager.deflateCount = 0;
        charaManager.respawnCount = 0;
    }

}
