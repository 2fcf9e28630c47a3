/*
 * Chooses and plays background music and effects. GetBGM picks the boost clip while an item is in
 * use, otherwise the current level's clip, and falls back to mainBGMClip. FadeToMainBGM fades the
 * volume to zero over one second, then PlayMainBGM resets it to full and starts the chosen clip.
 * Effects share one AudioSource, so a new effect replaces the one playing.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	[Header("オプション")]
	public AudioClip mainBGMClip;
	public AudioClip boostBGMClip;

	[Header("参照")]
	public LevelHelper levelHelper;
	public CharaManager charaManager;
	public ItemManager item;

	public AudioSource bgmAudioSource;
	public AudioSource fxAudioSource;




	void Start () {
	}

	public AudioClip GetBGM() {
		// The boost clip wins only when it is assigned and an item is in use.
		if (boostBGMClip != null && item.isItemUsing) {
			return boostBGMClip;
		}
		if (levelHelper.GetLevelSetting(-1).bgm != null) {
			return levelHelper.GetLevelSetting(-1).bgm;
		}
		return mainBGMClip;
	}
	public void PlayBoostBGM() {
		if (IsBoostBGMExist()) {
			bgmAudioSource.clip = boostBGMClip;
			bgmAudioSource.Play();
		}
	}
	public bool IsBoostBGMExist() {
		return boostBGMClip != null;
	}
	public void FadeToMainBGM() {
		iTween.AudioTo(this.gameObject, iTween.Hash(
											   "time", 1.0f,
											   "volume", 0f,
											   "oncomplete", "PlayMainBGM"));
	}

	public void PlayMainBGM() {
		bgmAudioSource.clip = GetBGM();
		bgmAudioSource.volume = 1.0f;
		bgmAudioSource.Play();
	}
	public void BGMFadeOut() {
		// Fades the volume to 0 over one second, keeping pitch at 1.
		iTween.AudioTo(this.gameObject, 0, 1.0f, 1.0f);
	}
	public void BGMFadeIn() {
		iTween.AudioTo(this.gameObject, 1, 1.0f, 1.0f);
	}

	public void PlayFx(AudioClip clip, float volume = 1.0f) {
		fxAudioSource.clip = clip;
		fxAudioSource.volume = volume;
		fxAudioSource.Play();
	}
}
