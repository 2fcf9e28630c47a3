/*
 * Plays a sound effect when this UI element is clicked or submitted. Start picks the clip once,
 * and each event sends it with the configured volume to a sound manager. SoundManager is used
 * whenever it is assigned; SimpleSoundManager is used only when SoundManager is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClickSound : MonoBehaviour, IPointerClickHandler, ISubmitHandler
{
	Button _button;
	public Button button
	{
		get
		{
			// Looks up the Button on first access and caches it for later reads.
			return _button ?? (_button = GetComponent<Button>());
		}
	}

	[Header("サウンド設定")]
	public AudioClipSetting setting;
	[Header("個別設定")]
	public AudioClip individualClip;

	AudioClip clip;

	[Header("参照")]
	public SoundManager soundManager;
	public SimpleSoundManager simpleSoundManager;

	public float volume = 1f;

	void Start () {
		if (soundManager == null && simpleSoundManager == null)
		{
			Debug.LogError("ClickSoundコンポーネントにはsoundManagerが必要です。", this);
		}

		if (setting == null && individualClip == null)
		{
			Debug.LogError("ClickSoundコンポーネントにはsettingかindividualClipの設定が必要です。", this);
		}
		// When both are assigned, the setting asset wins and individualClip is ignored.
		if (setting != null)
		{
			clip = setting.audioClip;
		}
		else
		{
			clip = individualClip;
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		if (soundManager == null && simpleSoundManager != null)
		{
			simpleSoundManager.PlayFx(clip, volume);
		}
		else
		{
			soundManager.PlayFx(clip, volume);
		}
	}

	public void OnSubmit(BaseEventData eventData)
	{
		if (soundManager == null && simpleSoundManager != null)
		{
			simpleSoundManager.PlayFx(clip, volume);
		}
		else
		{
			soundManager.PlayFx(clip, volume);
		}
	}
}
