/*
 * Switches between the main screen and the library screen through the state setter, and resets
 * part of the game. A faded transition locks the buttons, fades in, counts up an interstitial ad,
 * swaps the active screen and fades out. The Immediate states swap at once and then record the
 * plain state instead. Reset clears characters, save data and the level cache, refreshes the level
 * display, leaves every chara disabled and saves.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour {

    [Header("参照")]
    public StagingSetting stagingSetting;
    public MainScreen mainScreen;
    public LibraryScreen libraryScreen;
    public AdManager adManager;
    public LevelHelper levelHelper;
    public StagingHelper stagingHelper;
    public CharaManager charaManager;
    public SaveDataManager saveDataManager;
    public MainSaveData mainSaveData;
    public Fader fader;
    public ButtonStateManager buttonStateManager;

    public enum State
    {
        mainScreen
        , mainScreenImmediate
        , utagePlaying
        , libraryScreen
        , libraryScreenImmediate
    }

    private State _state;
    public State state
    {
        get { return _state; }
        set
        {
            // Assigning the current state throws. Because the Immediate cases store the plain
            // state, calling SetMainScreen right after assigning mainScreenImmediate throws, as
            // _state already reads mainScreen.
            if (_state == value)
            {
                throw new UnityException("MainController : 同じステートに変更しようとしました。state=" + value + " : prestate=" + _preState);
            }

            _preState = _state;
            _state = value;

            iTween.Stop(gameObject);

            System.Action<bool> setAllScreen = (bool b) =>
            {
                mainScreen.gameObject.SetActive(b);
                libraryScreen.gameObject.SetActive(b);
            };

            System.Action setLibraryScreenImmediate = () =>
            {
                setAllScreen(false);
                libraryScreen.gameObject.SetActive(true);//最後にこれを実行
                buttonStateManager.Set(true);
                libraryScreen.UpdateLibraryViewSub(levelHelper.level);
            };

            System.Action setMainScreenImmediate = () =>
            {
                setAllScreen(false);
                mainScreen.gameObject.SetActive(true);//最後にこれを実行//MEMO: BGMが2重で再生し始めるのを回避.
                buttonStateManager.Set(true);
            };


            // utagePlaying has no case, so assigning it only records the state and stops tweens.
            switch (_state)
            {
                case State.mainScreen:

                    // Only a return from libraryScreen fades; entering mainScreen from any other
                    // state changes no screen.
                    if (_preState == State.libraryScreen)
                    {
                        buttonStateManager.Set(false);
                        fader.FadeIn(() =>
                        {
                            // インタースティシャル広告
                            adManager.CountUpAndShowFullscreenAd(AdManager.InterstitialScene.OnBackToMainByEmaki);

                            setMainScreenImmediate();
                            fader.FadeOut();
                        });
                    }

                    break;

                case State.mainScreenImmediate:
                    setMainScreenImmediate();
                    // Writing _state directly skips the setter, so no second transition runs and
                    // _preState keeps the earlier state.
                    _state = State.mainScreen;
                    break;

                case State.libraryScreen:

                    // フェードインしてシーン変更
                    buttonStateManager.Set(false);

                    fader.FadeIn(() =>
                    {
                        // インタースティシャル広告
                        adManager.CountUpAndShowFullscreenAd(AdManager.InterstitialScene.OnEmaki);

                        setLibraryScreenImmediate();
                        fader.FadeOut();
                    });
                    
                    break;

                case State.libraryScreenImmediate:
                    setLibraryScreenImmediate();
                    _state = State.libraryScreen;
                    break;
            }
        }
    }
    private State _preState;


    void Start()
    {
        
    }

    public void SetMainScreen()
    {
        state = State.mainScreen;
    }

    public void SetLibraryScreen()
    {
        state = State.libraryScreen;
    }

    // ゲームマネージャーの部分リセット
    public void Reset()
    {
        charaManager.Reset();
        mainSaveData.Reset();

        // Clearing the cache makes the next read of level recompute instead of trusting the cached
        // experience and level pair.
        levelHelper.ResetCheckedCache();

        levelHelper.UpdateExperienceAndItemSec();

        foreach (var chara in charaManager.charas)
        {
            chara.latestDeflateUnixtime = -1;
            // Only charas not already disabled are assigned, so no chara is given its current
            // state again.
            if (chara.state != Chara.State.disable)
            {
                chara.state = Chara.State.disable;
            }
        }

        // Saving comes last, after every reset above has been applied.
        saveDataManager.Save();
    }
}
