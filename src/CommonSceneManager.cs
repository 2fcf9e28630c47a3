/*
 * At scene start, applies the vsync and frame-rate settings, closes every MyPanel under a base
 * object, and asks for overlay permission if it is missing. It then logs the app and Unity
 * versions, and it can also fill a placeholder in the maintenance-mode text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonSceneManager : MonoBehaviour
{
    [Header("設定")]
    public int vSyncCount;
    public int targetFrameRate = 60;

    [Header("参照")]
    public VersionCheckLogic versionCheckLogic;
    public ServerSideDefParser serverSideDefParser;
    public Fader fader;
    public GameObject hidePanelSearchBase;
    public PanelNowLoading panelNowLoading;
    public PanelNetworkError panelNetworkError;
    public PanelIsMaintenanceMode panelIsMaintenanceMode;
    public Text panelMaintenanceModeText;
    public PanelIsNewVersionRequired panelIsNewVersionRequired;

    public FelloPush fello;

    private void Start()
    {
        QualitySettings.vSyncCount = vSyncCount;
        Application.targetFrameRate = targetFrameRate;
        // Passing true includes inactive children, so disabled panels are closed too.
        var panels = hidePanelSearchBase.GetComponentsInChildren<MyPanel>(true);
        foreach(var panel in panels)
        {
            panel.CloseImmediate();
        }

        if (!fello.HasOverlayPermission())
        {
            fello.RequestOverlayPermission(false);
        }

        Debug.Log("APP Version=" + versionCheckLogic.GetAppVersion() +"/"+ versionCheckLogic.GetBuildNumberString());
        Debug.Log("Unity Version=" + Application.unityVersion);

    }
    /// <summary>
    /// Once the placeholder is replaced it is gone from the text, so later calls change nothing.
    /// </summary>
    public void SetMaintenanceModeText_Japanese(string text)
    {
        // ここにメンテのテキストを入れる。これ以外は触らないこと！！
        panelMaintenanceModeText.text = panelMaintenanceModeText.text.Replace("[[maintenanceModeText_ja]]", text);

    }

}
