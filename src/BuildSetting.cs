/*
 * Stores the iOS Apple app id and the Android package name as one asset.
 */
using UnityEngine;

/// <summary>
/// ビルド設定
/// </summary>
[CreateAssetMenu(menuName="MySettings/App/BuildSetting", fileName="BuildSetting")]
public class BuildSetting : ScriptableObject {
	public long iOSAppAppleId;
	public string androidPackage;
}
