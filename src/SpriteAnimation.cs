using UnityEngine;

/// <summary>
/// RequireComponent guarantees that GetComponent in Awake finds a SpriteRenderer.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
[AddComponentMenu("MyComponents/SpriteAnimation")]
/// <summary>
/// アニメーションするスプライト.
/// </summary>
public class SpriteAnimation : FrameAnimationBase {

	/// <summary> 対象スプライトレンダラー. </summary>
	[HideInInspector] public SpriteRenderer sprRenderer;

	// 初期化.
	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake() {
		// Cached before Play so Updater has a renderer when playback starts on awake.
		sprRenderer = GetComponent<SpriteRenderer>();

		if (playOnAwake) { Play(); }
	}

	/// <summary>
	/// 無効時.
	/// </summary>
	void OnDisable() {
		Stop();
	}

	/// <summary>
	/// アニメーションところん処理.
	/// </summary>
	/// <param name="sprite">スプライト.</param>
	public override void Updater(Sprite sprite) {
		sprRenderer.sprite = sprite;
	}
}
