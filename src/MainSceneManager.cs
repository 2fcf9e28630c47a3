/*
 * Makes sure the additive "Common" scene is present, loading it asynchronously only when it is not
 * already loaded. It then finds that scene's CommonSceneManager and calls the shared fader's
 * immediate fade-out. ToTitleScene later fades that fader in and, once the fade completes,
 * replaces every loaded scene with "Title".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MainSceneManager : MonoBehaviour
{
    [HideInInspector]
    public CommonSceneManager commonSceneManager;

    CommonSceneManager csm {
        get {
            return commonSceneManager;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // already common scene loaded
        if (SceneManager.GetSceneByName ("Common").isLoaded) {
            CommonSceneLoaded ();
            return;
        }
            
        StartCoroutine (LoadCommonScene ());
    }

    IEnumerator LoadCommonScene ()
    {
        yield return SceneManager.LoadSceneAsync ("Common", LoadSceneMode.Additive);
        CommonSceneLoaded ();
    }

    void CommonSceneLoaded ()
    {
        commonSceneManager = GameObject.Find ("CommonSceneManager").GetComponent<CommonSceneManager> ();

        csm.fader.FadeOutImmediate ();
    }


    public void ToTitleScene ()
    {
        csm.fader.FadeIn (()=> {
            SceneManager.LoadScene ("Title");
        });
    }
}
