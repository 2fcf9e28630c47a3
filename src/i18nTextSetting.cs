/*
 * Asset holding a Japanese and an English string; Get picks ja only when currentLang is Japanese,
 * so every other language shows en.
 */
using UnityEngine;

/// <summary>
/// 日本語と英語のテキスト.
/// </summary>
[CreateAssetMenu(menuName = "MySettings/App/i18nTextSetting", fileName = "i18nTextSetting")]
public class i18nTextSetting : ScriptableObject {
	[TextArea(1, 5)]
	public string ja;
	[TextArea(1, 5)]
	public string en;

	/// <summary>
	/// 現在の言語のテキスト. 日本語以外はすべて英語.
	/// </summary>
	public string Get() {
		return i18nReplaceManager.currentLang == SystemLanguage.Japanese ? ja : en;
	}
}
