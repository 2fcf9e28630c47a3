/*
 * Wraps a MyPanel as a maintenance notice. Its close button either just closes the panel or, after
 * SetToReturnTitleMode, runs a callback and returns to the Title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(MyPanel))]
public class PanelIsMaintenanceMode : MonoBehaviour
{
    private MyPanel _panel;
    public MyPanel panel
    {
        get
        {
            // The component lookup is cached on first use.
            if (_panel == null) _panel = GetComponent<MyPanel>();
            return _panel;
        }
    }

	public Text closeButtonText;
	public i18nTextSetting backToTitleI18nText;
	public i18nTextSetting closeI18nText;
    public Fader fader;

    private bool returnToTitleMode;
    private System.Action onTitleReturned;

    void Start() {
    }

    public void SetToReturnTitleMode(System.Action onTitleReturned = null)
    {
        this.returnToTitleMode = true;
        this.onTitleReturned = onTitleReturned;
    }

    public void Open()
    {
        // The label is chosen at open time, so SetToReturnTitleMode must be called before Open.
        closeButtonText.text = returnToTitleMode ? backToTitleI18nText.Get() : closeI18nText.Get();
        panel.Open();
    }

    public void Close()
    {
        if (returnToTitleMode)
        {
            // Mode and callback are cleared first, so the callback and the return to the title
            // happen once.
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
}
