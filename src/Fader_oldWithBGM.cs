/*
 * Same sprite fade as Fader, but it can also cross-fade an AudioSource against the sprite, because
 * OnFadeHandler sets the volume to one minus the alpha. A fade-in takes the music from 1 down to
 * 0, and its complete handler pins it at 0. A fade-out starts the source at volume 0, plays it,
 * and ends pinned at 1. Both complete handlers drop the source reference, so each fade must pass
 * the source again.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(SpriteRenderer))]
public class Fader_oldWithBGM : MonoBehaviour {
    
	public SpriteRenderer spriteRenderer;  
	public float fadeSec = 0.5f;
	bool componentInited = false;
	/// <summary>
	/// Holds a source only during a fade that was given one; while it is null, every volume write
	/// is skipped.
	/// </summary>
	AudioSource bgmSource;

	System.Action iTweenFadeInCompleteAction;
	System.Action iTweenFadeOutCompleteAction;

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
		if (bgmSource != null)
		{
			bgmSource.volume = 0f;
		}
		bgmSource = null;
		gameObject.SetActive (true);
	}

	public void FadeOutImmediate()
	{
		if (!componentInited)
		{
			InitComponent();
		}

		if (bgmSource != null)
		{
			bgmSource.volume = 1f;
		}
		bgmSource = null;
		alpha = 0.0f;
		gameObject.SetActive (false);
	}


	public void FadeIn(System.Action onComplete = null, AudioSource bgmSource = null)
	{
		iTween.Stop(gameObject);
		if (!componentInited)
		{
			InitComponent();
		}
		// A null bgmSource leaves any source held from before in place.
		if (bgmSource != null)
		{
			this.bgmSource = bgmSource;
		}
		if (onComplete != null)
		{
			iTweenFadeInCompleteAction = onComplete;
		}

		// Unlike in Fader, alpha is not reset to 0 here, so the sprite keeps its current alpha
		// until the first update.
		gameObject.SetActive (true);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.0f,
			"to", 1.0f,
			"time", fadeSec,
			"onupdate", "OnFadeHandler",
			"oncomplete", "iTweenFadeinCompleteHandler"));
	}

	public void FadeOut(System.Action onComplete = null, AudioSource bgmSource = null)
	{
		if (!componentInited)
		{
			InitComponent();
		}
		// Volume starts at 0 to match the first update, where 1 - 1.0 gives 0, and then playback
		// starts.
		if (bgmSource != null)
		{
			this.bgmSource = bgmSource;
			bgmSource.volume = 0f;
			bgmSource.Play();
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
		if (bgmSource != null)
		{
			// Example: alpha 0.25 partway through a fade-out gives volume 0.75.
			bgmSource.volume = 1f - value;
		}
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

	[Conditional("LOCAL_DEBUG")]
	public static void LOG(string str, string prefix = "Fader: ")
	{
		Debug.Log(prefix + str);
	}
}
