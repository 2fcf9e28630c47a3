/*
 * Steps through a sprite list at intervalSec, passing each frame to the overridable Updater hook.
 * Each coroutine pass waits, shows one frame, advances, and restarts itself while playing. The
 * started flag blocks a second pass from running at the same time, and routine holds the latest
 * pass so Stop can halt it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class FrameAnimationBase : MonoBehaviour {
	private int _currentFrame = 0;
	public bool playOnAwake = false;
	public bool looping = false;
	private bool _isPlaying = false;
	private bool started = false;
	private IEnumerator routine;

	public List<Sprite> _sprites = new List<Sprite> ();
	public List<Sprite> sprites {
		get {
			return _sprites;
		}
		set {
			_sprites = value;
			_currentFrame = 0;
			// Needs at least one sprite, since index 0 is shown at once.
			Updater (_sprites [0]);
		}
	}

	public int currentFrame {
		get {
			return _currentFrame;
		}
	}
	
	public bool isPlaying {
		get {
			return _isPlaying;
		}
	}

	public bool isStopped {
		get {
			return !_isPlaying;
		}
	}
	
	public float intervalSec = 0.1f;
	
	public void Play ()  {
		_isPlaying = true;
		_currentFrame = 0;
		if ( gameObject.activeInHierarchy && !started ) {
			StartCoroutine (routine = AnimationUpdate ());
		}
	}

	public void Stop () {
		_isPlaying = false;
		started = false;
		if ( routine != null ) {
			StopCoroutine (routine);
		}
	}

	public virtual void Updater (Sprite sprite) {
	}

	IEnumerator AnimationUpdate () {
		if ( started ) {
			yield break;
		}
		started = true;
		yield return new WaitForSeconds (intervalSec);
		Updater(_sprites[_currentFrame % _sprites.Count]);
		_currentFrame++;
		// With three sprites and no looping, frames 0, 1 and 2 each show after one interval, then
		// playback stops at count 3 and rewinds to 0.
		if ( !looping && _currentFrame == _sprites.Count ) {
			Stop ();
			_currentFrame = 0;
		}
		started = false;
		if ( _isPlaying ) {
			StartCoroutine(routine = AnimationUpdate());
		}
	}
}
