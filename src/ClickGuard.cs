/*
 * Reports a pointer press on its object to the onClick callback, and is armed or disarmed by
 * activating or deactivating its object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// クリック処理のコールバックを行うクラス
/// </summary>
[RequireComponent (typeof (BoxCollider2D))]
public class ClickGuard : MonoBehaviour, IPointerDownHandler {

	[NonSerialized] public System.Action onClick;

	public void Set () {
		this.gameObject.SetActive (true);
	}

	public void Cancel () {
		this.gameObject.SetActive (false);
	}

	public void OnPointerDown(PointerEventData eventData) {

        Debug.Log("clickguard OnPointerDownきました。");


        if (onClick != null) {
			onClick ();
			// Cleared after the call, so each assigned callback runs at most once until onClick is
			// set again.
			onClick = null;
		}
	}

}
