/*
 * Checks for the daily login bonus, grants it and shows what was granted. CheckLoginBonus passes
 * the saved streak length and last reward date from MainSaveData to LoginBonus.GetRewards. When
 * rewards are due, it updates both values, adds coins or boost items through ItemManager, saves,
 * and opens the panel with one line per reward. InitComponent must run before the panel is used,
 * and CheckLoginBonus calls it itself.
 */
#define LOCAL_DEBUG

using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(LoginBonus))]
[RequireComponent(typeof(MyPanel))]
public class PanelLoginBonus : MonoBehaviour
{
    bool componentInited;
    public bool debugRewarding;
    bool debugRewarded;
    LoginBonus loginBonus;
    MyPanel panel;

    public i18nTextSetting i18nCoin;
    public MainSaveData mainSaveData;
    public SaveDataManager saveDataManager;
    public ItemManager itemManager;

    /// <summary>
    /// Compiled in only where LOCAL_DEBUG is defined, as it is above.
    /// </summary>
    [Conditional("LOCAL_DEBUG")]
    public static void LOG(string str, string prefix = "PanelLoginBonus: ")
    {
        UnityEngine.Debug.Log(prefix + str);
    }

    void AssertAll()
    {
    }

	// Use this for initialization
	void Awake ()
	{
        AssertAll();
	}

    /// <summary>
    /// Caches the sibling MyPanel and LoginBonus once. RequireComponent makes sure both exist on
    /// the object.
    /// </summary>
    void InitComponent()
    {
        if (componentInited)
        {
            return;
        }
        componentInited = true;
        panel = GetComponent<MyPanel>();
        loginBonus = GetComponent<LoginBonus>();
    }

    public void CheckLoginBonus()
    {
        AssertAll();

        if (!componentInited) InitComponent();

        // ログインボーナス開封確認パネルを開いている時(とりあえず報酬まで処理をすっ飛ばす為に観測用にログインボーナス開封確認パネルを開くことにした)は実行しない
        if (panel.isOpen)
        {
            return;
        }

        // Debug path that runs once per component lifetime. It fakes a one-day streak so that the
        // check below sees yesterday as the last reward date.
        if (debugRewarding && !debugRewarded)
        {
            debugRewarded = true;
            mainSaveData.dailyBonusContinuousDays.intvalue = 1;
            mainSaveData.dailyBonusLastRewardedYmdInt.intvalue = LoginBonus.GetYesterdayYmdInt();
        }

        var resultSet = loginBonus.GetRewards(
            mainSaveData.dailyBonusContinuousDays.intvalue,
            mainSaveData.dailyBonusLastRewardedYmdInt.intvalue
        );

        switch (resultSet.resultType)
        {

            case LoginBonus.ResultType.AlreadyRewarded:
                // nop
                break;

            case LoginBonus.ResultType.RewardingNow:
                // A reward day with no rewards throws before anything is changed.
                if (resultSet.rewards.Count == 0)
                {
                    throw new UnityException("no reward data Rewarding..." + resultSet.Dump());
                }
                // Streak and date are stored before any items are added. For example,
                // nextContinuousDays 3 is stored and today becomes the last reward date.
                mainSaveData.dailyBonusContinuousDays.intvalue = resultSet.nextContinuousDays;
                mainSaveData.dailyBonusLastRewardedYmdInt.intvalue = LoginBonus.GetTodayYmdInt();

                var isCurrencyReward = false;
                // NoItem adds nothing. Each other known type marks the result for display and adds
                // its amount, with Boost1 to Boost3 going to itemSettings 0 to 2.
                foreach (var reward in resultSet.rewards)
                {
                    switch (reward.itemType)
                    {
                        case LoginBonusDef.ItemType.NoItem:
                            // nop
                            break;
                        case LoginBonusDef.ItemType.Coin:
                            isCurrencyReward = true;
                            itemManager.coin += reward.amount;
                            break;
                        case LoginBonusDef.ItemType.Boost1:
                            isCurrencyReward = true;
                            itemManager.itemSettings[0].balance += reward.amount;
                            break;
                        case LoginBonusDef.ItemType.Boost2:
                            isCurrencyReward = true;
                            itemManager.itemSettings[1].balance += reward.amount;
                            break;
                        case LoginBonusDef.ItemType.Boost3:
                            isCurrencyReward = true;
                            itemManager.itemSettings[2].balance += reward.amount;
                            break;
                        default:
                            LOG("Undefined LoginBonus item type: " + reward.itemType.ToString());
                            break;
                    }
                }

                // Saved before the panel opens, so the grant persists whether or not the panel is
                // dismissed.
                saveDataManager.Save();

                // If every reward was NoItem or an unknown type, the grant is saved and no panel
                // is shown.
                if (isCurrencyReward)
                {
                    OpenLoginBonusPanel(resultSet);
                }
                break;

            case LoginBonus.ResultType.Backdated:
                LOG("Error LoginBonus type(Backdated)");
                break;

            default:
                LOG("Undefined LoginBonus result type: " + resultSet.resultType.ToString());
                break;
        }
    }

    void OpenLoginBonusPanel(LoginBonus.ResultSet resultSet)
    {
        // The OK handler is attached only on the first open, through the panel's init action.
        if (!panel.inited)
        {
            panel.SetInitAction(() =>
            {
                // 確認ボタン
                Utils.AddEvent(panel.Find("Button_OK"), EventTriggerType.PointerDown, (ev) => {
                    panel.Close(() => {});
                });
            });
        } 

        // The text is a title line followed by one line per reward, each filled from a template.
        var result = new StringBuilder();
        result.Append(panel.Find<i18nText>("back/Text/i18nBonusTitle").GetCurrentLangDefault());
        result.Append('\n');
        var dailyRewardString = panel.Find<i18nText>("back/Text/i18nDailyLine").GetCurrentLangDefault();
        var dowRewardString = panel.Find<i18nText>("back/Text/i18nDOWReward").GetCurrentLangDefault();
        foreach (var r in resultSet.rewards)
        {
            switch (r.rewardType)
            {
                // 連続ログイン報酬(デイリー報酬)
                case LoginBonusDef.RewardType.ContinuousDaily:
                    // Placeholders are filled by plain string replacement. With nextContinuousDays
                    // 3 and amount 100, [day] becomes 3, [amount] becomes 100, and [type] gets the
                    // item's localized name.
                    result.Append(dailyRewardString
                        .Replace("[day]", resultSet.nextContinuousDays.ToString())
                        .Replace("[type]", GetItemNameByI18nDb(r.itemType))
                        .Replace("[amount]", r.amount.ToString())
                        );
                    result.Append('\n');
                    break;

                // 曜日報酬
                case LoginBonusDef.RewardType.DayOfWeek:
                    // Day-of-week lines use the same replacement without [day].
                    result.Append(dowRewardString
                        .Replace("[type]", GetItemNameByI18nDb(r.itemType))
                        .Replace("[amount]", r.amount.ToString())
                        );
                    result.Append('\n');
                    break;

                default:
                    // This throws after the rewards were already granted and saved, so the panel
                    // does not open.
                    throw new UnityException("undefined login reward type : " + r.rewardType.ToString());
            }
        }
        panel.Find<Text>("back/Text").text = result.ToString();
        panel.Open();
    }

    string GetItemNameByI18nDb(LoginBonusDef.ItemType type)
    {
        switch (type)
        {
            case LoginBonusDef.ItemType.Coin:
                return i18nCoin.Get();
            case LoginBonusDef.ItemType.Boost1:
                return itemManager.itemSettings[0].i18nTitle.Get();
            case LoginBonusDef.ItemType.Boost2:
                return itemManager.itemSettings[1].i18nTitle.Get();
            case LoginBonusDef.ItemType.Boost3:
                return itemManager.itemSettings[2].i18nTitle.Get();
            // Any other type, NoItem included, returns the literal text undefined.
            default:
                return "undefined";
        }
    }

}
