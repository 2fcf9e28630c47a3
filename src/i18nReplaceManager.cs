/*
 * Resolves the display language. An instance reports the debug language while its DevelopSetting
 * has debugMode on, and the device language otherwise. Awake stores the latest instance in a
 * static, so currentLang can be read from anywhere and falls back to the device language before
 * any instance exists.
 */
using UnityEngine;

/// <summary>
/// 表示言語を決める. デバッグモードでは DevelopSetting.debugLanguage、それ以外は端末の言語.
/// </summary>
public class i18nReplaceManager : MonoBehaviour {
	public DevelopSetting developSetting;

	static i18nReplaceManager current;

	void Awake() {
		current = this;
	}

	public SystemLanguage lang {
		get {
			if (developSetting != null && developSetting.debugMode) {
				return developSetting.debugLanguage;
			}
			return Application.systemLanguage;
		}
	}

	/// <summary>
	/// 読み込まれている i18nReplaceManager の言語. まだなければ端末の言語.
	/// </summary>
	public static SystemLanguage currentLang {
		get {
			return current != null ? current.lang : Application.systemLanguage;
		}
	}
}
