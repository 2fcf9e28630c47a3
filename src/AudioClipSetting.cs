/*
 * Holds one audio clip as a ScriptableObject asset created from the editor menu.
 */
using UnityEngine;

/// <summary>
/// オーディオクリップの設定
/// </summary>
[CreateAssetMenu(menuName="MySettings/AudioClipSetting", fileName="AudioClipSetting")]
public class AudioClipSetting : ScriptableObject {
	public AudioClip audioClip;
}
