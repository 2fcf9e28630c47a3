/*
 * Opens the reset confirmation panel. Its yes button returns the game to its first status through
 * StagingHelper, and its no button just closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using SpriteColorExtenstion;

public class PanelMiscManager : MonoBehaviour
{
    [Header("リセットパネル")]
    public MyPanel panelReset1;
    public i18nText i18nReset1;

    [Header("最終進化確認パネル")]
    public i18nText i18nLastConfirm;
    public i18nText i18nLastConfirmA;
    public i18nText i18nLastConfirmB;

    [Header("参照")]
    public StagingHelper stagingHelper;
    public MainSaveData mainSaveData;
    public SaveDataManager saveDataManager;
    public CharaManager charaManager;

    public UserInterfaceSetting userInterfaceSetting;
    public Mutant mutant;
    public ButtonStateManager buttonStateManager;

    // Use this for initialization
    void Start()
    {
    }

    public void OpenResetPanel()
    {
        Sub_OpenResetPanel(panelReset1, i18nReset1);
    }

    void Sub_OpenResetPanel(MyPanel panel, i18nText i18ntext)
    {
        // Buttons stay disabled until the panel is closed by yes or no, whose close callbacks both
        // re-enable them.
        buttonStateManager.Set(false);
        // Fade speed, text and handlers are set once, on the first open, and later opens reuse
        // them.
        if (!panel.inited)
        {
            panel.fadeSpeed = userInterfaceSetting.dialogFadeSpeed;
            panel.SetInitAction(() =>
            {
                // The text comes from the i18ntext given on the first call.
                panel.Find<Text>("Text").text = i18ntext.GetCurrentLangDefault();

                // はい
                Utils.AddEvent(panel.Find("Button_yes"), UnityEngine.EventSystems.EventTriggerType.PointerDown, (ev) =>
                {
                    panel.Close(() =>
                    {
                        buttonStateManager.Set(true);
                        // The reset runs after the close animation completes and after the buttons
                        // are re-enabled.
                        stagingHelper.TurnToFirstGameStatus();
                    });
                });

                // いいえ
                Utils.AddEvent(panel.Find("Button_no"), UnityEngine.EventSystems.EventTriggerType.PointerDown, (ev) =>
                {
                    panel.Close(() =>
                    {
                        buttonStateManager.Set(true);
                    });
                });
            });
        }

        panel.Open();
    }
}
