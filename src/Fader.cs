/*
 * Fades a SpriteRenderer's alpha in or out over fadeSec seconds. An iTween value tween calls
 * OnFadeHandler by name on each update. When the tween finishes, the named complete handler snaps
 * to the final state: full alpha and active for a fade-in, zero alpha and inactive for a fade-out.
 * It then runs the callback stored by FadeIn or FadeOut once and clears it. The init flag is set
 * by whichever entry point runs first.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(SpriteRenderer))]
public class Fader : MonoBehaviour {
    
	public SpriteRenderer spriteRenderer;  
	public float fadeSec = 0.5f;
	bool componentInited = false;

	System.Action iTweenFadeInCompleteAction;
	System.Action iTweenFadeOutCompleteAction;

	/// <summary>
	/// Calls are compiled out of builds that don't define LOCAL_DEBUG.
	/// </summary>
	[Conditional("LOCAL_DEBUG")]
	public static void LOG(string str, string prefix = "Fader: ")
	{
		Debug.Log(prefix + str);
	}

	void Start()
	{
		if (!componentInited)
		{
			InitComponent();
		}
	}
	private void InitComponent()
	{
		if (componentInited)
		{
			return;
		}
		componentInited = true; 
	}		


	public Color color
	{
		get
		{
			if (!componentInited)
			{
				InitComponent();
			}
			return spriteRenderer.color;
		}
	set{
			if (!componentInited)
			{
				InitComponent();
			}
			// Only RGB is taken from value; the current alpha is kept, so a colour change doesn't
			// disturb a fade.
			spriteRenderer.color = new Color (value.r, value.g, value.b, spriteRenderer.color.a);
		}
	}


	public float alpha
	{
		get{
			return spriteRenderer.color.a;
		}
	
		set{
			spriteRenderer.color = new Color (spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, value);
		}
	}

	public void FadeInImmediate()
	{
		if (!componentInited)
		{
			InitComponent();
		}

		alpha = 1.0f;
		gameObject.SetActive (true);
	}

	public void FadeOutImmediate()
	{
		if (!componentInited)
		{
			InitComponent();
		}

		alpha = 0.0f;
		gameObject.SetActive (false);
	}


	public void FadeIn(System.Action onComplete = null)
	{
		// Stops any running tween on this object so an earlier fade can't keep writing alpha.
		iTween.Stop(gameObject);
		if (!componentInited)
		{
			InitComponent();
		}
		if (onComplete != null)
		{
			// A null onComplete keeps any callback stored earlier instead of clearing it.
			iTweenFadeInCompleteAction = onComplete;
		}

		alpha = 0.0f;
		gameObject.SetActive (true);
		// iTween finds the update and complete handlers by their string names, so renaming those
		// methods breaks these links.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.0f,
			"to", 1.0f,
			"time", fadeSec,
			"onupdate", "OnFadeHandler",
			"oncomplete", "iTweenFadeinCompleteHandler"));
	}

	public void FadeOut(System.Action onComplete = null)
	{
		if (!componentInited)
		{
			InitComponent();
		}
		if (onComplete != null)
		{
			iTweenFadeOutCompleteAction = onComplete;
		}
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0.0f,
			"time", fadeSec,
			"onupdate", "OnFadeHandler",
			"oncomplete", "OnFadeOutCompleteHandler"));
	}

	public void OnFadeHandler(float value)
	{
		alpha = value;
	}

	public void iTweenFadeinCompleteHandler()
	{
		FadeInImmediate();
		if (iTweenFadeInCompleteAction != null)
		{
			iTweenFadeInCompleteAction();
		}
		else{
		}
		iTweenFadeInCompleteAction = null;
	}
	public void OnFadeOutCompleteHandler()
	{
		FadeOutImmediate();
		if (iTweenFadeOutCompleteAction != null)
		{
			iTweenFadeOutCompleteAction();
		}
		else{
		}
		iTweenFadeOutCompleteAction = null;
	}
}
