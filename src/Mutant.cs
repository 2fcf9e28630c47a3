/*
 * Drives one mutant character sprite through a state machine. Left alone, it waits for a random
 * time, walks to a random position and waits again. DashAndAttack dashes to a target, shows the
 * attack frame and plays the attack sound, then waits. DashAndEat dashes, shows the eat frame,
 * waits setting.eatWaitSec, plays the eat sound and returns to waiting, while SetEatAndStop
 * freezes on the eat frame. Every state change stops this object's tweens and timeout, and each
 * state replaces MyTween's update and complete delegates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(RTFHelper))]
[RequireComponent(typeof(MyTween))]
public class Mutant : MonoBehaviour {

    private MyTween _myTween;
    public MyTween myTween
    {
        get { return _myTween ?? (_myTween = this.gameObject.GetComponent<MyTween>()); }
    }

    private RTFHelper _RTFHelper;
    public RTFHelper rtfHelper
    {
        get { return _RTFHelper ?? (_RTFHelper = this.gameObject.GetComponent<RTFHelper>()); }
    }

    private AudioSource _audioSource;
    public AudioSource audioSource
    {
        get { return _audioSource ?? (_audioSource = this.gameObject.GetComponent<AudioSource>()); }
    }

    /// <summary>
    /// Assigned by SetupByMutantSetting, which must run before Start, because entering wait already
    /// reads setting.wait.
    /// </summary>
    [HideInInspector]
    public MutantCharaSetting setting;

    [Header("参照")]
    public GameSetting gameSetting;
    public CharaManager charaManager;


    /// <summary>
    /// The last walk target, kept so that a replacement setting can be turned to face the same way
    /// after a level-up.
    /// </summary>
    private Vector2 nextPosForLevelupDirectionCheck;
    private System.Action onAttackCallback;
    private System.Action onEatCallback;
    private Vector2 targetPos;
    /// <summary>
    /// Turned off by the first SetupByMutantSetting; later calls re-orient the new setting's
    /// helpers.
    /// </summary>
    private bool isFirstTime = true;

    // --------------------------------------------

    public enum State
    {
        notinit
        , wait
        , walk
        , dash
        , attack

        , dashToEat
        , eat
        , eatWait
        , eatAndStop
    }

    private State _state;
    public State state
    {
        get { return _state; }
        private set
        {
            // Assigning the current state throws. For example, calling DashAndAttack while already
            // in dash, or calling SetEatAndStop twice, raises an exception.
            if (_state == value)
            {
                throw new UnityException("mutant : 同じステートに変更しようとしました。state=" + value + " : prestate=" + _preState);
            }

            _preState = _state;
            _state = value;

            // Stopping tweens and timeouts here leaves only the tween or timer started by the new
            // state running.
            iTween.Stop(gameObject);
            myTween.ClearTimeout();

            switch (_state)
            {
                case State.wait:
                    rtfHelper.SetSpriteAnimationByDirectionHelper(setting.wait.directionHelper);
                    //ゆっくり歩く

                    myTween.SetTimeout(() =>
                    {
                        // The timer does nothing while a dash, attack or eat is in progress.
                        if (isAction) {return;}
                        state = State.walk;
                    }, Random.Range(gameSetting.charaWaitMinSec, gameSetting.charaWaitMaxSec));

                    break;

                case State.walk:
                    //次の遷移先へ向かって移動する

                    Vector2 nextTargetPos = rtfHelper.GetRandomPos();
                    nextPosForLevelupDirectionCheck = nextTargetPos;
                    // Both the walk and wait helpers take the new heading, so the wait sprite
                    // keeps facing the way the walk went.
                    setting.walk.directionHelper.CheckDirection(rtfHelper.pos, nextTargetPos);
                    setting.wait.directionHelper.CheckDirection(rtfHelper.pos, nextTargetPos);

                    rtfHelper.SetDirection(!setting.walk.directionHelper.mirrored);
                    rtfHelper.SetSpriteAnimationByDirectionHelper(setting.walk.directionHelper);

                    myTween.iTweenOnUpdateAction = (obj) =>
                    {
                        if (isAction) {return;}
                        rtfHelper.pos = (Vector2)obj;
                        rtfHelper.SetSortingOrder();
                    };

                    myTween.iTweenOnCompleteAction = () =>
                    {
                        state = State.wait;
                    };

                    // The duration scales with distance to keep a constant speed: 200 units at a
                    // charaWalkSpeed of 100 take 2 seconds.
                    iTween.ValueTo(gameObject,
                     iTween.Hash(
                            "from", rtfHelper.pos,
                            "to", nextTargetPos,
                            "time", Vector2.Distance(nextTargetPos, rtfHelper.pos)/gameSetting.charaWalkSpeed,
                            "onupdate", "iTweenOnUpdateHandler",
                            "oncomplete", "iTweenOnCompleteHandler"
                        )
                    );

                    break;

                case State.dash:
                    // The dash uses the attack helper, showing frame 0 of its animation while
                    // dashing and frame 1 on impact. It lasts a fixed 0.2 seconds whatever the
                    // distance.
                    CharactorDirectionHelper dashDirectionHelper = setting.attack.directionHelper;
                    dashDirectionHelper.CheckDirection(rtfHelper.pos, targetPos);
                    rtfHelper.SetDirection(!dashDirectionHelper.mirrored);
                    setting.wait.directionHelper.CheckDirection(rtfHelper.pos, targetPos);

                    //rtfHelper.sprite 設定
                    rtfHelper.sprite = dashDirectionHelper.GetCurrentAnimation()[0];

                    myTween.iTweenOnUpdateAction = (obj) =>
                    {
                        rtfHelper.pos = (Vector2) obj;
                        rtfHelper.SetSortingOrder();
                    };

                    myTween.iTweenOnCompleteAction = () =>
                    {
                        state = State.attack;
                    };

                    iTween.ValueTo(gameObject,
                     iTween.Hash(
                            "from", rtfHelper.pos,
                            "to", targetPos,
                            "time", 0.2f,
                            "onupdate", "iTweenOnUpdateHandler",
                            "oncomplete", "iTweenOnCompleteHandler"
                        )
                    );

                    break;

                case State.attack:
                    //SE再生
                    if (setting.attackSound != null)
                    {
                        audioSource.clip = setting.attackSound;
                        audioSource.volume = setting.attackVolume;
                        audioSource.Play();
                    }

                    //画像を変更
                    rtfHelper.sprite = setting.attack.directionHelper.GetCurrentAnimation()[1];

                    //コールバック
                    if (onAttackCallback != null) { onAttackCallback(); }

                    // onAttackCallback above runs inside the state setter; the return to wait is
                    // scheduled 0.5 seconds after it.
                    myTween.SetTimeout(() =>
                    {
                        state = State.wait;
                    }, 0.5f);

                    break;

                case State.dashToEat:
                    CharactorDirectionHelper dashToEatDirectionHelper = setting.eat.directionHelper;
                    dashToEatDirectionHelper.CheckDirection(rtfHelper.pos, targetPos);
                    rtfHelper.SetDirection(!dashToEatDirectionHelper.mirrored);
                    setting.wait.directionHelper.CheckDirection(rtfHelper.pos, targetPos);

                    //rtfHelper.sprite 設定
                    rtfHelper.sprite = dashToEatDirectionHelper.GetCurrentAnimation()[0];

                    myTween.iTweenOnUpdateAction = (obj) =>
                    {
                        rtfHelper.pos = (Vector2) obj;
                        rtfHelper.SetSortingOrder();
                    };

                    myTween.iTweenOnCompleteAction = () =>
                    {
                        state = State.eatWait;
                    };

                    // The dash to eat lasts setting.dashSpeedSec seconds regardless of distance.
                    iTween.ValueTo(gameObject,
                     iTween.Hash(
                            "from", rtfHelper.pos,
                            "to", targetPos,
                            "time", setting.dashSpeedSec,
                            "onupdate", "iTweenOnUpdateHandler",
                            "oncomplete", "iTweenOnCompleteHandler"
                        )
                    );

                    break;

                case State.eatWait:
                    rtfHelper.sprite = setting.eat.directionHelper.GetCurrentAnimation()[1];

                    if (onEatCallback != null) { onEatCallback(); }

                    // eatWait is not listed in isAction, so the wait timer and walk updates do not
                    // ignore it. The coroutine moves on to eat only if the state is still eatWait.
                    StartCoroutine(eatWaitCoroutine());
                    break;

                case State.eat:
                    // The nested assignment switches to wait at once, so eat lasts only during
                    // this call; the eat sound plays after wait has started its timer.
                    state = State.wait;

                    if (setting.eatSound != null)
                    {
                        audioSource.clip = setting.eatSound;
                        audioSource.volume = setting.eatVolume;
                        audioSource.Play();
                    }
                    break;

                case State.eatAndStop:
                    iTween.Stop(gameObject);
                    myTween.ClearTimeout();
                    // No timer is set, so the eat frame stays until another state is assigned, for
                    // example by OnEnable.
                    rtfHelper.sprite = setting.eat.directionHelper.GetCurrentAnimation()[1];
                    break;
            }
        }
    }
    private State _preState;

    // --------------------------------------------

    [System.Diagnostics.Conditional("LOCAL_DEBUG")]
    public static void LOG(string str, string prefix="Mutant: ")
    {
        // Because of the Conditional attribute, calls to LOG are compiled out unless LOCAL_DEBUG
        // is defined.
        Debug.Log(prefix + str);
    }
    
    void Start()
    {
        // _state starts as notinit, the enum's default value, so this first assignment never hits
        // the same-state check.
        state = State.wait;
    }

    void OnEnable()
    {
        // A pending timeout action held by MyTween is run once and then cleared when the object is
        // enabled again.
        if (myTween.latestTimeoutAction != null)
        {
            myTween.latestTimeoutAction();
            myTween.latestTimeoutAction = null;
        }

        // On first enable this runs before Start, while the state is still notinit.
        if (state == State.eatAndStop)
        {
            state = State.wait;
        }
    }


    public void SetupByMutantSetting(MutantCharaSetting mutantSetting)
    {
        setting = mutantSetting;
        
        rtfHelper.SetSortingOrder();
        this.rtfHelper.rtf.localScale = new Vector3(setting.size.x, setting.size.y, 1);

        var mutantColor = setting.color;

        // The setting's colour is used with its alpha forced to 1.
        this.rtfHelper.spriteRenderer.color = new Color(
            mutantColor.r,
            mutantColor.g,
            mutantColor.b,
            1f
        );


        if (!isFirstTime)
        {
            // 突然変異直後（レベルアップによって新しいインスタンスに差替わった直後）

            // waitやwalkのインスタンスは新しくないので、変化先位置からの向きチェックだけして終わる
            this.setting.walk.directionHelper.CheckDirection(this.rtfHelper.pos, nextPosForLevelupDirectionCheck);
            this.setting.wait.directionHelper.CheckDirection(this.rtfHelper.pos, nextPosForLevelupDirectionCheck);
            this.rtfHelper.SetSpriteAnimationByDirectionHelper(this.setting.wait.directionHelper);
        }
        else
        {
            // 常にwaitとwalkはインスタンス化直後の状態なので、初回のみのここに入る
            isFirstTime = false;
        }
    }


    public void DashAndAttack(Vector2 _targetPos, System.Action callback=null)
    {
        // The callback and target are stored before the state changes, because the dash case reads
        // targetPos immediately.
        onAttackCallback = callback;
        targetPos = _targetPos;
        state = State.dash;
    }

    public void DashAndEat(Vector2 _targetPos, System.Action callback=null)
    {
        onEatCallback = callback;
        targetPos = _targetPos;
        state = State.dashToEat;
    }

    public void SetEatAndStop()
    {
        state = State.eatAndStop;
    }


    // ダッシュしたり、ダッシュ仕切ったりなど遷移中かどうか
    public bool isAction
    {
        // wait, walk, eatWait, eatAndStop and notinit do not count as actions.
        get{ return (
                state == State.dash
                || state == State.attack
                || state == State.dashToEat
                || state == State.eat
            );
        }
    }

    IEnumerator eatWaitCoroutine()
    {
        yield return new WaitForSeconds(setting.eatWaitSec);
        if (state == State.eatWait)
        {
            state = State.eat;
        }
    }



}
