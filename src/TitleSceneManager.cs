/*
 * Runs the title screen: it hides the start button until the additive "Common" scene is available,
 * plays title music, and flickers glitch and noise image effects while that music plays. On start
 * it checks the network and the server-side settings, which can stop the flow at a maintenance
 * panel or a new-version panel. Otherwise a coroutine waits, loads "Main" additively, hides this
 * scene's canvas and unloads "Title". The shared panels, fader, parser and version logic come
 * through the CommonSceneManager found once Common has loaded, so LoadToMain needs that lookup to
 * have happened.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class TitleSceneManager : MonoBehaviour
{
    [HideInInspector]
    public CommonSceneManager commonSceneManager;
    CommonSceneManager csm {
        get {
            return commonSceneManager;
        }
    }

    /// <summary>
    /// When set, any MaintenanceMode entry from the server opens the maintenance panel whatever its
    /// value.
    /// </summary>
    public bool debug_ForceMaintenanceMode;

    public DevelopSetting developSetting;

    public Fader sceneFader;
    public GameObject canvasObject;

    public AudioClip titleBGM;
    public float titleBGMVolume = 1.0f;

    public SimpleSoundManager simpleSoundManager;
    public uTools.uTweenFloat noiseTween;

    public GlitchFx glitchFx;
    public bool enableGlitchFx = true;
    public NoiseAndScratches noiseFx;
    public bool enableNoizeFx = true;

    public Text nowloadingText;
    public Button startButton;
    public Button runWithReleaseFlagButton;

    public float forceLoadingWait = 1.0f;

    // Use this for initialization
    void Start ()
    {
        sceneFader.FadeInImmediate ();

        nowloadingText.gameObject.SetActive (true);
        startButton.gameObject.SetActive (false);

        // Main is loaded additively later, so a Main scene still loaded from an earlier run is
        // unloaded first.
        if (SceneManager.GetSceneByName ("Main").isLoaded) {
            SceneManager.UnloadScene ("Main");
        }
        // already common scene loaded
        if (SceneManager.GetSceneByName ("Common").isLoaded) {
            CommonSceneLoaded ();
        } else {
            StartCoroutine (LoadCommonScene ());
        }

        glitchFx.enabled = false;
        noiseFx.enabled = false;

        // The release-mode button is shown only while debug mode is on.
        if (!developSetting.debugMode) {
            runWithReleaseFlagButton.gameObject.SetActive (false);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // The effects run only while the title music plays, which starts in CommonSceneLoaded.
        if (!simpleSoundManager.IsBGMPlaying) {
            return;
        }

        if (enableGlitchFx) {
            glitchFx.intensity = noiseTween.value * 0.1f;
            // The divisor is a fresh random 2 or 3 each frame, so the glitch flickers. At whole
            // second 6 both divisors give 0 and it stays on, at 7 it stays off, and at 8 it
            // depends on the roll.
            glitchFx.enabled = ((int)Time.time % Random.Range (2, 4) == 0);
        }
        if (enableNoizeFx) {
            // Uses the same scheme with a divisor of 4 or 5, so noise appears less often than the
            // glitch.
            noiseFx.enabled = ((int)Time.time % Random.Range (4, 6) == 0);
        }
    }


    IEnumerator LoadCommonScene ()
    {
        yield return SceneManager.LoadSceneAsync ("Common", LoadSceneMode.Additive);
        CommonSceneLoaded ();
    }

    void CommonSceneLoaded ()
    {
        commonSceneManager = GameObject.Find ("CommonSceneManager").GetComponent<CommonSceneManager> ();

        simpleSoundManager.PlayBGM (titleBGM, titleBGMVolume);

        // Switches from this scene's fader to the common one, then runs the animated FadeOut with
        // no completion callback.
        csm.fader.FadeInImmediate ();
        sceneFader.FadeOutImmediate ();

        csm.fader.FadeOut (null);

        nowloadingText.gameObject.SetActive (false);
        startButton.gameObject.SetActive (true);
    }

    /// <summary>
    /// Turning debug mode off here means the RequireVersion check below cannot be skipped by
    /// ignoreNewVersionCheck.
    /// </summary>
    public void LoadWithReleaseMode ()
    {
        developSetting.debugMode = false;
        LoadToMain ();
    }

    public void LoadToMain ()
    {
        // If the network check fails, music resumes and nothing is requested from the server.
        if (!csm.panelNetworkError.CheckNetwork ()) {
            simpleSoundManager.PlayBGM (titleBGM, titleBGMVolume);
            return;
        }

        simpleSoundManager.StopBGM ();

        csm.panelNowLoading.Open ();

        // A null result from the parser is handled like a network failure: the loading panel
        // closes and the error panel opens.
        csm.serverSideDefParser.Get ((parsed) => {
            if (parsed == null) {
                csm.panelNowLoading.Close ();
                csm.panelNetworkError.Open ();
                simpleSoundManager.PlayBGM (titleBGM, titleBGMVolume);
                return;
            }
            // A key may hold several values, handled in order; any return inside these loops
            // leaves the callback, so the Main load at the end is skipped.
            foreach (var item in parsed) {
                for (var i = 0; i < item.Value.Count; i++) {
                    var val = item.Value [i];
                    switch (item.Key) {
                    case "MaintenanceModeText":
                        // japanese
                        csm.SetMaintenanceModeText_Japanese (val);
                        break;
                    case "MaintenanceMode":
                        // The comparison ignores case, so "on" or "On" also turn on maintenance.
                        if (val.ToUpper () == "ON" || debug_ForceMaintenanceMode) {
                            csm.panelNowLoading.Close ();

                            csm.panelIsMaintenanceMode.panel.Open ();

                            simpleSoundManager.PlayBGM (titleBGM, titleBGMVolume);
                            return;
                        }
                        break;
                    case "RequireVersion":
                        if (developSetting.debugMode && developSetting.ignoreNewVersionCheck) {
                            break;
                        }
                        string appv = csm.versionCheckLogic.GetAppVersion ();
                        // Loading continues when the app version equals or exceeds the required
                        // one, e.g. app 1.2.0 against 1.1.0. A larger required version opens the
                        // update panel and stops. Any other result only logs a warning and
                        // continues.
                        var compared = Utils.CompareVersionString (appv, val);
                        if (compared == Utils.VersionCompareResult.AGRUMENTS_IS_EQUALS ||
                            compared == Utils.VersionCompareResult.FIRST_ARGUMENT_IS_LARGER) {
                            break;
                        } else
                        if (compared == Utils.VersionCompareResult.LAST_ARGUMENT_IS_LARGER) {
                            simpleSoundManager.PlayBGM (titleBGM, titleBGMVolume);

                            csm.panelIsNewVersionRequired.panel.Open ();
                            csm.panelNowLoading.Close ();
                            return;
                        } else {
                            Debug.LogWarning ("RequireVersion check fail undefined case: " + compared);
                        }
                        break;
                    default:
                        break;
                    }
                }
            }

            StartCoroutine (LoadToMainCoroutine ());
        }, null);
    }

    IEnumerator LoadToMainCoroutine ()
    {
        // Keeps the loading panel up for at least forceLoadingWait seconds before Main starts
        // loading.
        yield return new WaitForSeconds (forceLoadingWait);
        yield return SceneManager.LoadSceneAsync ("Main", LoadSceneMode.Additive);

        // Because Main was loaded additively, Title is still present, so its canvas is hidden and
        // the scene unloaded by hand.
        canvasObject.SetActive (false);

        csm.panelNowLoading.Close ();

        SceneManager.UnloadScene ("Title");
    }
}
