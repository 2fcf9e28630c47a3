/*
 * Fades a panel open and closed through its CanvasGroup with iTween, and disables its buttons
 * while it closes. The first Open runs the action given to SetInitAction and marks the panel
 * inited, so later opens skip it. When cancellable, a click on the "clickguard" child closes the
 * panel. The closing flag ignores further clicks until that close completes. Setup runs from Start
 * or from whichever public call comes first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
[AddComponentMenu("MyComponents/MyPanel")]
public class MyPanel : MonoBehaviour
{
	CanvasGroup cg;
	public bool cancellable = true;
	public float fadeSpeed = 1f;
	public UserInterfaceSetting userInterfaceSetting;
	Button[] buttons;
	System.Action initAction;
	bool componentInited;

	public bool inited
	{
		get
		{
			return _inited;
		}
	}

	bool _inited;
	[HideInInspector]
	public bool isOpen;
	bool closing;

	System.Action onCompleteAction;

	void Start()
	{
		if (!componentInited)
		{
			ComponentInit();
		}
	}

	/// <summary>
	/// Awake runs before Start, so the settings asset's fade speed replaces the inspector value
	/// before any open.
	/// </summary>
	void Awake()
	{
		if (userInterfaceSetting != null)
		{
			fadeSpeed = userInterfaceSetting.dialogFadeSpeed;
		}
	}

	void ComponentInit()
	{
		if (componentInited)
		{
			return;
		}
		cg = GetComponent<CanvasGroup>();
		if (cancellable)
		{
			Utils.AddEvent(Find("clickguard"), EventTriggerType.PointerClick, (BaseEventData ev) =>
				{
					if (closing)
					{
						return;
					}
					closing = true;
					Close(() => {
						closing = false;
					});
				});
		}
		componentInited = true;
	}


	void SetButtonStatuses(bool enable)
	{
		if (buttons == null)
		{
			buttons = gameObject.GetComponentsInChildren<Button>(true);
		}
		foreach (Button button in buttons)
		{
			button.interactable = enable;
		}
	}


	public GameObject Find(string path)
	{
		// transform.Find gives null for a missing path, so reading gameObject from it throws
		// instead of returning null.
		return transform.Find(path).gameObject;
	}


	public T Find<T>(string path) where T : Component
	{
		return Find(path).GetComponent<T>();
	}


	public void SetInitAction(System.Action initAction)
	{
		this.initAction = initAction;
	}

	public void Open()
	{
		if (!componentInited)
		{
			ComponentInit();
		}
		isOpen = true;
		// Turns back on the buttons that an earlier Close turned off.
		SetButtonStatuses(true);
		if (!_inited)
		{
			if (initAction != null)
			{
				initAction();
			}
			_inited = true;
		}
		cg.alpha = 0f;
		gameObject.SetActive(true);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", fadeSpeed, "onupdate", "openUpdateHandler"));
	}

	public void openUpdateHandler(object obj)
	{
		cg.alpha = (float)obj;
	}
	
	public void Close()
	{
		Close(null);
	}

	public void Close(System.Action onCompleteAction)
	{
		if (!componentInited)
		{
			ComponentInit();
		}
		if (onCompleteAction != null)
		{
			this.onCompleteAction = onCompleteAction;
		}

		SetButtonStatuses(false);
		// The tween runs from 0 to 1 and closeUpdateHandler inverts it, so alpha falls from 1 to
		// 0; for example, a tween value of 0.3 gives alpha 0.7.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", fadeSpeed, "onupdate", "closeUpdateHandler", "oncomplete", "closeCompleteHandler"));
	}

	public void CloseImmediate()
	{
		if (!componentInited)
		{
			ComponentInit();
		}
		gameObject.SetActive(false);
		isOpen = false;
	}

	public void closeUpdateHandler(object obj)
	{
		cg.alpha = 1f - (float)obj;
	}
	public void closeCompleteHandler()
	{
		CloseImmediate();
		if (onCompleteAction != null)
		{
			onCompleteAction();
			onCompleteAction = null;
		}
	}
}
