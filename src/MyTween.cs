/*
 * Offers two delayed-callback tools on this GameObject: a one-shot timer built on a coroutine, and
 * an iTween value tween from 0 to 1 that reports progress and completion through handler methods
 * named in its hash. The action fields hold the caller's callbacks between SetTween and those
 * handler calls, so only one tween's callbacks are kept at a time.
 */
using UnityEngine;
using System.Collections;
using System;

public class MyTween : MonoBehaviour {
	IEnumerator timeoutCoroutine;
	public Action latestTimeoutAction = null;
	public Action iTweenOnCompleteAction = null;
	public Action<object> iTweenOnUpdateAction = null;


	void Start () {
		
	}
	
	/// <summary>
	/// タイマーコルーチン
	/// タイムアウトしたら関数が呼びだされ
	/// 次の処理が開始される
	/// </summary>
	/// <param name="timeoutAction">指定秒が経過したら呼ばれる関数</param>
	/// <param name="sec">指定秒</param>
	public void SetTimeout (Action timeoutAction, float sec) {
		// Only the most recent timer is kept here, so ClearTimeout can cancel only that one.
		timeoutCoroutine = TimeoutCoroutine(timeoutAction, sec);
		StartCoroutine (timeoutCoroutine);
	}
	
	public IEnumerator TimeoutCoroutine (Action timeoutAction, float sec) {
		latestTimeoutAction = timeoutAction;
		yield return new WaitForSeconds(sec);
		if ( timeoutAction != null ) {
			timeoutAction.Invoke ();
			latestTimeoutAction = null;
		}
	}
	
	public void ClearTimeout () {
		if ( timeoutCoroutine != null ) {
			StopCoroutine(timeoutCoroutine);
			latestTimeoutAction = null;
		}
	}
	
	//---------------- iTween -----------
	public void iTweenOnCompleteHandler () {
		iTweenOnCompleteAction.Invoke();
		iTweenOnCompleteAction = null;
		iTweenOnUpdateAction = null;
	}

	/// <summary>
	/// Unlike the handler above, leaves both callbacks set after firing.
	/// </summary>
	public void iTweenOnCompleteChainHandler () {
		iTweenOnCompleteAction.Invoke();
	}
	
	public void ClearTween () {
		iTween.Stop ();
		iTweenOnCompleteAction = null;
		iTweenOnUpdateAction = null;
	}
	
	public void iTweenOnUpdateHandler (object obj) {
		iTweenOnUpdateAction.Invoke(obj);
	}
	
	public void SetTween (float time, Action<float> onUpdate, Action onComplete=null, iTween.EaseType easeType = iTween.EaseType.linear) {
		// iTween passes the eased value as object, and this unboxes it to float, so halfway
		// through a linear tween onUpdate gets 0.5.
		iTweenOnUpdateAction = obj => onUpdate((float)obj);
		if ( onComplete == null ) {
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "onupdate", "iTweenOnUpdateHandler", "easetype", easeType));
		} else {
			iTweenOnCompleteAction = onComplete;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "onupdate", "iTweenOnUpdateHandler", "oncomplete", "iTweenOnCompleteHandler", "easetype", easeType));
		}
	}
}
