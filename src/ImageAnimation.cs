using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RequireComponent guarantees that GetComponent in Awake finds an Image.
/// </summary>
[AddComponentMenu("MyComponents/ImageAnimation")]
[RequireComponent(typeof(Image))]
/// <summary>
/// アニメーションするイメージ.
/// </summary>
public class ImageAnimation : FrameAnimationBase {

	/// <summary> 対象イメージ. </summary>
	[HideInInspector] public Image image;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake() {
		// Cached before Play so Updater has a target when playback starts on awake.
		image = GetComponent<Image>();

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
		image.sprite = sprite;
	}

	/// <summary>
	/// 透明度を操作します.
	/// </summary>
	public float alpha {
		set {
			// Color is a struct, so it is rebuilt and reassigned with only alpha changed.
			image.color = new Color(image.color.r, image.color.g, image.color.b, value);
		}
		get { return image.color.a; }
	}
}
