/*
 * A tappable character whose behaviour is driven by the state property, and every assignment to
 * that property restarts its animation. The setter stops running tweens and timeouts, then starts
 * the work for the new state. Wait hands off to walk through a random timeout, and walk returns to
 * wait when its tween completes. Tapping a living character runs a dash attack that ends in
 * damage, and damage turns to dead after a timeout. Tapping a dead one runs a dash and eat, adds
 * experience and sets disable. Respawn is only accepted from disable and fades the character in
 * before setting wait.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Text;

[RequireComponent(typeof(MyTween))]
[RequireComponent(typeof(RTFHelper))]
public class Chara : MonoBehaviour, IPointerDownHandler
{
	private MyTween _myTween;
	private RTFHelper _RTFHelper;

	public bool debugmode;

	public MyTween myTween
	{
		get
		{
			// The component is looked up once on first access and then reused from the field.
			return _myTween ?? (_myTween = this.gameObject.GetComponent<MyTween>());
		}
	}

	public RTFHelper rtfHelper
	{
		get
		{
			return _RTFHelper ?? (_RTFHelper = this.gameObject.GetComponent<RTFHelper>());
		}
	}

	[HideInInspector] public string Name;

	// ゲーム設定
	[Header("参照")]
	public GameSetting gameSetting;

	public GameStateManager gameStateManager;
	public CharaManager charaManager;
	public ButtonStateManager buttonStateManager;
	public ExpIndicatorTexture expIndicatorTexture;

	// かかしwait中に超レベルアップでキャラが激変したときにダッシュしない為に次の座標を保持
	private Vector2 nextPosForLevelupDirectionCheck;
	
	// マテリアルキャラの設定
	[HideInInspector] public MaterialCharaSetting setting;

	public Chara.State _state;
	private Chara.State _preState;

	// リセット保存データ（ゲーム側から書き込みされる）
	public long latestDeflateUnixtime = -1;

	[System.Diagnostics.ConditionalAttribute("LOCAL_DEBUG")]
	public static void LOG(string str, string prefix = "CHARA: ")
	{
		Debug.Log(prefix + str);
	}

	[System.Diagnostics.ConditionalAttribute("LOCAL_DEBUG")]
	private void DUMP(string prefix = "CHARA: ")
	{
		StringBuilder dump = new StringBuilder();
		dump.Append("\tname: " + Name + "\n");
		dump.Append("\tstate: " + state.ToString() + "\n");
		dump.Append("\tlatestDeflateUnixtime: " + latestDeflateUnixtime + "\n");
	}

	/// <summary>
	/// setting must already be assigned here because its color is read. The setter throws if _state
	/// already serialized as disable.
	/// </summary>
	void Start()
	{
		state = State.disable;
		rtfHelper.spriteRenderer.color = setting.color;
	}

	// デザインチェンジ気に再初期化
	public void SetupBySetting(MaterialCharaSetting setting)
	{
		this.setting = setting;
		// 新デザインのサイズをキャラ毎に指定されたスケールで変える
		this.gameObject.transform.localScale = new Vector3(setting.size.x, setting.size.y, 1);
		// 状態をweitに戻し、次の状態を決め直す
		if (state == State.dead)
			state = State.wait;
		// 超レベルアップでダッシュしないように次の向きを先に決めておく
		// 退避しておいた消えかかしランダム位置に向きを決めなおす。他は現在地。
		setting.walk.directionHelper.CheckDirection(rtfHelper.pos, nextPosForLevelupDirectionCheck);
		// Both helpers are aimed at the position saved by the last walk, so a redesign mid-wait
		// keeps the direction that walk will take next.
		setting.wait.directionHelper.CheckDirection(rtfHelper.pos, nextPosForLevelupDirectionCheck);
		// 次の状態がwaitなら向き、waitアニメを設定
		rtfHelper.SetSpriteAnimationByDirectionHelper(setting.wait.directionHelper);

		rtfHelper.spriteRenderer.color = setting.color;
	}

	/// <summary>
	/// Assigning walk runs the full walk branch, so the character picks a new target and starts a
	/// fresh tween.
	/// </summary>
	void OnEnable()
	{
		// バックグラウンドに行かせてiTween, Processが止まっているけどオブジェクトが生存しちゃって、戻ったら
		// ステートが進んでない（透明＋登場しない）からのリカバリ
		if (state == State.wait)
			state = State.walk;

		// 下の方法で、データをロードし、アクスタを再インスタンスするときにダメージのままだとダメだから、リカバリ。
		// ステータスの保存方法についてはまた考えたい。
		if (state == State.damage)
			state = State.walk;
	}

	// かかし処理
	public bool isAlive
	{
		get
		{
			// damage and dead are not alive. The tween and timeout callbacks test this to stop
			// acting after an interruption.
			return state == State.wait || state == State.walk;
		}
	}

	// かかしリスポーン待機
	public bool isRespawnWait
	{
		get
		{
			return state == State.initwait || state == State.disable;
		}
	}

	public enum State
	{
		initwait, 	//	初期表示の完全透明。
		disabling, 	//	息絶えてフェードアウト中
		disable,	//	disable
		respawn,	//	respawn
		wait,		//	生存。ランダムにアニメーション
		walk,		//	生存。歩く感じにアニメーション
		damage,		//	暗転で2秒
		dead		//	屍だから念のため、SpriteをDeadにしておく
	}

	public State state {
		get { return _state; }
		set
		{
			// Setting the same state twice throws, so callers must only assign a state that
			// differs from the current one.
			if (_state == value)
				throw new UnityException("chara : 同じステートに変更しようとしました。state=" + value + " : prestate=" + _preState);

			_preState = _state;
			
			_state = value;

			if (debugmode)
				Debug.Log(Name + " : ステート変更 : " + _state + ": prestate=" + _preState);

			// 状態変化に影響のある実行中のトゥイーン中止、タイムアウト		
			iTween.Stop(gameObject);
			// Old timeouts and tweens are cancelled first, so a pending wait timer cannot push
			// walk after damage has been entered.
			myTween.ClearTimeout();
			switch (_state)
			{
				// かかしが画面から消える処理
				case State.disable:
					// 一瞬で透明
					rtfHelper.SetRandomPos();
					// The random position is kept apart from x, which is moved to -5000. The
					// near-zero fade hides the character at once.
					rtfHelper.x = -5000;
					iTween.FadeTo(gameObject, 0f, 0.001f);
					break;
				
				// suspendからの復帰。リセット
				case State.respawn:
					// Respawn is only valid from disable, and any other previous state throws.
					if (_preState != State.disable)
						throw new UnityException("生きてるキャラをリスポーンしようとしました。（想定外動作）");

					// 保存データ用リセット
					rtfHelper.SetRandomPos();

					// wait向きで始める
					rtfHelper.SetSpriteAnimationByDirectionHelper(setting.wait.directionHelper);

					// ふわっと表示しちゃう
					myTween.iTweenOnCompleteAction = () => {
						// This runs when the two-second fade-in completes and starts the normal
						// wait-walk cycle.
						state = State.wait;
					};
					iTween.FadeTo(
						gameObject,
						iTween.Hash(
						    "alpha", 1f,
						    "time", 2.0f,
						    "oncomplete", "iTweenOnCompleteHandler",
						    "oncompletetarget", gameObject)
					);

					break;

				case State.wait:
				{
					// 状態にあわせたスプライトアニメーションをウェイトに変更する。
					rtfHelper.SetSpriteAnimationByDirectionHelper(setting.wait.directionHelper);
				
					// The wait lasts a random time between the two GameSetting limits. The alive
					// check skips the change if the character was hit meanwhile.
					myTween.SetTimeout(
						() =>
						{
							if (isAlive)
								state = State.walk;
						},
						UnityEngine.Random.Range(gameSetting.charaWaitMinSec, gameSetting.charaWaitMaxSec)
					);

					break;
				}
				
				case State.walk:
				{
					// 次の座標（ランダム）
					var nextPos = rtfHelper.GetRandomPos();
                    
					// 超レベルアップでダッシュしないように次の向きを先に決めておく
					nextPosForLevelupDirectionCheck = nextPos;
					
					// 向きを決める
					setting.walk.directionHelper.CheckDirection(rtfHelper.pos, nextPos);
					setting.wait.directionHelper.CheckDirection(rtfHelper.pos, nextPos);
					
					// 向きにあわせた歩くアニメーションと待機アニメーションに変更する。
					rtfHelper.SetSpriteAnimationByDirectionHelper(setting.walk.directionHelper);

					// 距離からiTweenのdurationを指定速度から計算
					var distance = Vector2.Distance(nextPos, rtfHelper.pos);
					
					// iTweenOnUpdateAction = 歩いてる途中がキャンセルされたとき（ダメージ、リスポーン等）に、次のstateをセットするのでFadeOutメソッドに状態の移行を持たせないこう。
					myTween.iTweenOnUpdateAction = (obj) => {
						// iTween passes the interpolated Vector2. Updates are ignored once the
						// character is no longer alive, so the hit position is kept.
						if (!isAlive) return;
						rtfHelper.pos = (Vector2)obj;
						rtfHelper.SetSortingOrder();
					};
					// The tween time is distance divided by speed, so a 300-unit walk at speed 100
					// lasts 3 seconds and then returns to wait.
					myTween.iTweenOnCompleteAction = () => {
						if (!isAlive) return;
						state = State.wait;
					};
					
					// 歩く～ 移動
					iTween.ValueTo(
						gameObject,
						iTween.Hash(
					        "from", rtfHelper.pos,
					        "to", nextPos,
					        "onupdate", "iTweenOnUpdateHandler",
					        "time", distance / gameSetting.charaWalkSpeed,
					        "oncomplete", "iTweenOnCompleteHandler")
					);
                    
					break;
				}
				
				// ダメージ状態になった
				case State.damage:
					
					// 殺される様子
					rtfHelper.sprite = setting.damageSprite;
					
					// 一定時間後にdeadへ。
					myTween.SetTimeout(() => {
						// ClearTimeout in the setter cancels this timer if the state changes
						// before it fires.
						state = State.dead;
					}, setting.damageDurationSec);
					
					break;
					
				// 屍
				case State.dead:
					
					// 屍を表現
					rtfHelper.sprite = setting.deadSprite;
					
					break;
			}
		}
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		// 変身中、ダッシュ中はタップを受け付けない
		if (charaManager.mutant.isAction)
			return;

		// 食べる
		if (state == State.dead)
		{
			// クリックしちゃダメタイム
			buttonStateManager.Set(false);

			// ダッシュして食べる
			charaManager.mutant.DashAndEat(rtfHelper.pos, () => {
				// Exp表示
				expIndicatorTexture.Play(rtfHelper.position, () => {
					// キャラExp++
					charaManager.levelHelper.UpExperience(gameSetting.eatExperience);
					
					// The eat time is stored after the experience gain, inside the indicator's
					// completion callback.
					latestDeflateUnixtime = Utils.GetUnixTime();
					
					charaManager.UpdateWhenUpdate();
				});

				// 食べたら消える
				state = State.disable;
			});

			// disable is set in the dash callback right after the indicator starts, and the
			// experience is applied when the indicator completes.
			return;
		}

		// 死者にスコアなし
		if (!isAlive)
			return;

		// 生きている場合。
		charaManager.mutant.DashAndAttack(rtfHelper.pos, () => {
			// Only the attack's completion moves an alive character into damage.
			state = State.damage;
		});
	}
}
