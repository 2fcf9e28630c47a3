using UnityEngine;

/// <summary>
/// 開発用の設定
/// </summary>
[CreateAssetMenu(menuName="MySettings/App/DevelopSetting", fileName="DevelopSetting")]
public class DevelopSetting : ScriptableObject {
	/// <summary>
	/// debugMode also makes IAP and server-definition errors throw instead of only logging.
	/// </summary>
	[Header("開発用設定")]
	/// <summary> デバッグモードかどうか.</summary>
	[SerializeField] public bool debugMode = false;

	/// <summary>
	/// Nothing here enforces the DebugMode-only rule; code reading these flags has to test
	/// debugMode as well.
	/// </summary>
	[Header("※以下はDebugMode時のみ有効となります。")]


	// これらは、DebugMode時以外はすべてfalseにしないといけない！
	/// <summary> 通信エラー発信用 </summary>
	[SerializeField] public bool forceNetworkError = false;

	/// <summary> n回の攻撃で倒せる </summary>
	[SerializeField] public bool instantLevelupMode = false;


	/// <summary> 開発中はこちらを有効にすることでイベント確認を行います。 </summary>
	[SerializeField] public bool ignoreNewVersionCheck = true;

	/// <summary> 特定の言語を強制します。 </summary>
	[SerializeField] 
	public SystemLanguage debugLanguage = SystemLanguage.English;
}
