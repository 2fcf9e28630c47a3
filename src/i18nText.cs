/*
 * Fills the sibling Text once, in Awake, with the setting's string for the current language; a
 * later language change is not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text に現在の言語のテキストを表示する.
/// </summary>
[RequireComponent(typeof(Text))]
public class i18nText : MonoBehaviour {
	public i18nTextSetting setting;

	void Awake() {
		GetComponent<Text>().text = GetCurrentLangDefault();
	}

	public string GetCurrentLangDefault() {
		return setting.Get();
	}
}
