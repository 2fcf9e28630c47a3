/*
 * Wraps a MyPanel telling the player a newer version is needed. A store button opens the store
 * through Utils.OpenStore. The close button either just closes the panel or, in return-to-title
 * mode, runs a one-shot callback and loads the Title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(MyPanel))]
public class PanelIsNewVersionRequired : MonoBehaviour
{
    public DevelopSetting developSetting;
    public BuildSetting buildSetting;

    private MyPanel _panel;
    public MyPanel panel
    {
        get
        {
            if (_panel == null) _panel = GetComponent<MyPanel>();
            return _panel;
        }
    }

    //Text.text = i18n.Get(); で設定
    public Text toApplicationButtonText;
    public i18nTextSetting toGooglePlayI18nText;
	public i18nTextSetting toAppleAppStoreI18nText;

    public Text closeButtonText;
	public i18nTextSetting backToTitleI18nText;
	public i18nTextSetting closeI18nText;
    public Fader fader;

    private bool returnToTitleMode;
    private System.Action onTitleReturned;

    /// <summary>
    /// Start and Open set the mode-dependent close label.
    /// </summary>
    void Start()
    {
        closeButtonText.text = returnToTitleMode ? backToTitleI18nText.Get() : closeI18nText.Get();
    }

    void Awake()
    {
        // The store button label is always taken from toGooglePlayI18nText.
        toApplicationButtonText.text = toGooglePlayI18nText.Get();
    }

    public void SetToReturnTitleMode(System.Action onTitleReturned = null)
    {
        this.returnToTitleMode = true;
        this.onTitleReturned = onTitleReturned;
    }

    public void Open()
    {
        // Refreshes the label, since SetToReturnTitleMode may have been called after Start.
        closeButtonText.text = returnToTitleMode ? backToTitleI18nText.Get() : closeI18nText.Get();
        panel.Open();
    }

    public void Close()
    {
        if (returnToTitleMode)
        {
            // Clearing the mode and callback first makes the return to the title happen once.
            returnToTitleMode = false;
            if (onTitleReturned != null)
            {
                onTitleReturned();
                onTitleReturned = null;
            }
            panel.Close();
            fader.FadeIn(() => { SceneManager.LoadScene("Title"); });
        }
        else
        {
            panel.Close();
        }
    }

    public void ToAppStore()
    {
        // Utils.OpenStore decides which store opens, based on buildSetting.
        Utils.OpenStore(buildSetting);
    }


}
