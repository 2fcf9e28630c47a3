/*
 * Gives position, facing, drawing-order and sprite control to a UI-anchored sprite object that
 * also carries a SpriteRenderer and a SpriteAnimation. Position goes through the RectTransform's
 * anchoredPosition, and drawing order is derived from the y coordinate. Component lookups are
 * cached on first use.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(SpriteAnimation))]
public class RTFHelper : MonoBehaviour {
    public RectTransform gameRectRTF;
	private RectTransform _rtf;
	private SpriteRenderer _renderer;
	private SpriteAnimation _anim;

	void Start () {
		
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Picks a point inside gameRectRTF's rect, from its x,y corner across its width and height.
    /// </summary>
    public Vector2 GetRandomPos() {
        return new Vector2(
            UnityEngine.Random.Range(gameRectRTF.rect.x, gameRectRTF.rect.width + gameRectRTF.rect.x),
            UnityEngine.Random.Range(gameRectRTF.rect.y, gameRectRTF.rect.height + gameRectRTF.rect.y)
        );
    }

    public void SetRandomPos() {
        pos = GetRandomPos();
        // Sorting order is recomputed because it follows y.
        z = 0;
        SetSortingOrder();
    }

	public void SetDirection (bool isLeft) {
		// Keeps the scale's size and sets only its sign: isLeft gives a positive x scale,
		// otherwise negative, so a scale of -2 becomes 2 when facing left.
		rtf.localScale = new Vector3(Math.Abs(rtf.localScale.x) * (isLeft ? 1 : -1), rtf.localScale.y, rtf.localScale.z);
	}

	public void SetDirection (Vector2 newPos) {
		// Faces left when the target lies at a smaller x than the current position.
		SetDirection(newPos.x < pos.x );
	}

	public void SetSortingOrder () {
		// Lower objects draw in front: a y of 250.7 casts to -250 and gives order 750, while a y
		// of -100 gives 1100.
		sortingOrder = (int)(-y) + 1000;
	}

	public RectTransform rtf {
		get {
			return _rtf ?? (_rtf = gameObject.GetComponent<RectTransform>());
		}
	}
	
	public float x {
		get {
			return rtf.anchoredPosition.x;
		}
		set {
			rtf.anchoredPosition = new Vector2(value, rtf.anchoredPosition.y);
		}
	}
	
	public float y {
		get {
			return rtf.anchoredPosition.y;
		}
		set {
			rtf.anchoredPosition = new Vector2(rtf.anchoredPosition.x, value);
		}
	}

	public float z {
		get {
			return transform.localPosition.z;
		}
		set {
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
		}
	}

	public Vector2 pos {
		get {
			return rtf.anchoredPosition;
		}
		set {
			rtf.anchoredPosition = value;
		}
	}

	public Vector3 position {
		get {
			return rtf.position;
		}
	}
	
	public Vector3 localPosition {
		get {
			return rtf.localPosition;
		}
	}
	
	public Sprite sprite {
		get {
			return spriteRenderer.sprite;
		}
		set {
			anim.Stop ();
			spriteRenderer.sprite = value;
		}
	}
	
	public SpriteRenderer spriteRenderer {
		get {
			return _renderer ?? (_renderer = gameObject.GetComponent<SpriteRenderer>());
		}
		set {
			_renderer = value;
		}
	}
	
	public SpriteAnimation spriteAnimation {
		get {
			return _anim ?? (_anim = gameObject.GetComponent<SpriteAnimation>());
		}
	}
	
	public SpriteAnimation anim {
		get {
			return spriteAnimation;
		}
	}

	public bool visible {
		get {
			return spriteRenderer.enabled;
		}
		set {
			spriteRenderer.enabled = value;
		}
	}

	public string sortingLayer {
		get {
			return spriteRenderer.sortingLayerName;
		}
		set {
			spriteRenderer.sortingLayerName = value;
		}
	}
	
	public int sortingOrder {
		get {
			return spriteRenderer.sortingOrder;
		}
		set {
			spriteRenderer.sortingOrder = value;
		}
	}

	public void SetSpriteAnimationByDirectionHelper (CharactorDirectionHelper dh) {
		anim.sprites = dh.GetCurrentAnimation ();
		if ( dh.animationFrame != -1 ) {
			// animationFrame counts frames at 60 per second, so 6 becomes a 0.1 s interval, and -1
			// keeps the current interval.
			anim.intervalSec = dh.animationFrame / 60f;
		}
		anim.Play ();
	}
}
